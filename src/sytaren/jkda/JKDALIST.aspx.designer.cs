namespace SelraDex.Web.sytaren.jkda {
    
    
    /// <summary>
    /// JKDALIST 类。
    /// </summary>
    /// <remarks>
    /// 自动生成的类。
    /// </remarks>
    public partial class JKDALIST {
        
        /// <summary>
        /// form1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// hidwid 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
        
        /// <summary>
        /// hidopenid 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
        
        /// <summary>
        /// hidCardNo 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hidCardNo;
        
        /// <summary>
        /// hidcardtype 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hidcardtype;
    }
}

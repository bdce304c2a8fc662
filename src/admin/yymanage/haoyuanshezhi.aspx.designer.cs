namespace SelraDex.Web.admin.yymanage
{
    public partial class haoyuanshezhi
    {
        /// <summary>
        /// form1 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// btnSave 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.LinkButton btnSave;

        /// <summary>
        /// btnAll 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.LinkButton btnAll;

        /// <summary>
        /// rptList1 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.Repeater rptList1;
    }
}

namespace SelraDex.Web.sytaren.yuanneichaxun
{
    public partial class keshichaxun
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
    }
}

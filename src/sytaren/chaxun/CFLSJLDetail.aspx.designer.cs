namespace SelraDex.Web.sytaren.chaxun
{
    public partial class CFLSJLDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
        protected global::System.Web.UI.WebControls.HiddenField hidsjh;
        protected global::System.Web.UI.WebControls.HiddenField hidcfxh;
        protected global::System.Web.UI.WebControls.HiddenField hidghxh;
    }
}

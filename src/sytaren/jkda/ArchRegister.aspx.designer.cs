namespace SelraDex.Web.sytaren.jkda
{
    public partial class ArchRegister
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.HiddenField hidopenid;

        protected global::System.Web.UI.WebControls.HiddenField hidwid;

        protected global::System.Web.UI.HtmlControls.HtmlInputText strName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText strSfzh;

        protected global::System.Web.UI.HtmlControls.HtmlInputText phonum;

        protected global::System.Web.UI.HtmlControls.HtmlInputText strYzm;
    }
}

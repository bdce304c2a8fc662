namespace SelraDex.Web.sytaren.jkda
{
    public partial class CreateArch
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
        protected global::System.Web.UI.WebControls.HiddenField hidname;
        protected global::System.Web.UI.WebControls.HiddenField hidsfzh;
        protected global::System.Web.UI.WebControls.HiddenField hidsjh;
        protected global::System.Web.UI.HtmlControls.HtmlInputText strTel1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText strTel2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText strTel3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText strTel4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText strTel5;
        protected global::System.Web.UI.WebControls.Button btnPost;
    }
}

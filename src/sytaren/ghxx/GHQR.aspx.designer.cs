namespace SelraDex.Web.sytaren.ghxx
{
    public partial class GHQR
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
        protected global::System.Web.UI.WebControls.HiddenField hidcardno;
        protected global::System.Web.UI.WebControls.HiddenField hidkscode;
        protected global::System.Web.UI.WebControls.HiddenField hidksname;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.Button btnPost;
    }
}

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class DLYYKSSEAR
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.HiddenField hidwid;

        protected global::System.Web.UI.WebControls.HiddenField hidopenid;

        protected global::System.Web.UI.HtmlControls.HtmlInputText startDate;

        protected global::System.Web.UI.WebControls.Button btnReset;

        protected global::System.Web.UI.WebControls.Button btnPost;
    }
}

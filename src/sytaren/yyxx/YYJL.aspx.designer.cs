namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YYJL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.Button btnPost;
    }
}

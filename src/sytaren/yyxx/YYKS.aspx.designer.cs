namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YYKS
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YYXZ
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YSDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

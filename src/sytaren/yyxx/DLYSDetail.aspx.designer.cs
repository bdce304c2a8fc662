namespace SelraDex.Web.sytaren.yyxx
{
    public partial class DLYSDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

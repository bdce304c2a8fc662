namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YSList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

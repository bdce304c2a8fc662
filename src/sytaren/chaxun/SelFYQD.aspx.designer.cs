namespace SelraDex.Web.sytaren.chaxun
{
    public partial class SelFYQD
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class SelJYBG
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class SelJCBG
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

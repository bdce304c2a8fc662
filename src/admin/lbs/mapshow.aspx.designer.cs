namespace SelraDex.Web.admin.lbs
{
    public partial class mapshow
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HidX;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HidY;
    }
}

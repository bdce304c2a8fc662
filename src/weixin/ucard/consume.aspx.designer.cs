namespace SelraDex.Web.weixin.ucard
{
    public partial class consume
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

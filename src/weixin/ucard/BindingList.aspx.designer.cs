namespace SelraDex.Web.weixin.ucard
{
    public partial class BindingList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblInfo;
    }
}

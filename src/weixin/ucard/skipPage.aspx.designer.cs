namespace SelraDex.Web.weixin.ucard
{
    public partial class skipPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label Label1;
    }
}

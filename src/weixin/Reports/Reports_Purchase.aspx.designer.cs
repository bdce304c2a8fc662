namespace SelraDex.Web.weixin.Reports
{
    public partial class Reports_Purchase
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblHJ;
        protected global::System.Web.UI.WebControls.Label lblInfo;
    }
}

namespace SelraDex.Web.weixin.Reports
{
    public partial class Reports_Summary
    {
        protected global::System.Web.UI.WebControls.Label lblHJ;

        protected global::System.Web.UI.WebControls.Label lblInfo;
    }
}

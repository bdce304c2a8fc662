namespace SelraDex.Web.IHospital.OnlinePay
{
    public partial class MZCFDEAL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

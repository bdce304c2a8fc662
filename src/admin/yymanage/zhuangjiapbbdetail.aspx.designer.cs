namespace SelraDex.Web.admin.yymanage
{
    public partial class zhuangjiapbbdetail
    {
        protected global::System.Web.UI.WebControls.Repeater rptList1;
    }
}

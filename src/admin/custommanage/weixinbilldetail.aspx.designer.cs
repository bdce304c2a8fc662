namespace SelraDex.Web.admin.custommanage
{
    public partial class weixinbilldetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Repeater rptList;
    }
}

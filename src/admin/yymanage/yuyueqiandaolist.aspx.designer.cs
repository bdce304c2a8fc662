namespace SelraDex.Web.admin.yymanage
{
    public partial class yuyueqiandaolist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Repeater rptList;
    }
}

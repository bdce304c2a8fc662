namespace SelraDex.Web.admin.custommanage
{
    public partial class zhuyuanchongzhilist
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageContent;
        protected global::System.Web.UI.WebControls.Repeater rptList;
        protected global::System.Web.UI.WebControls.TextBox txtPageNum;
    }
}

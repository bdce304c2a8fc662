namespace SelraDex.Web.admin.custommanage
{
    public partial class CustomList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.LinkButton btnUpdatePerson;
        protected global::System.Web.UI.WebControls.DropDownList ddlKSId;
        protected global::System.Web.UI.WebControls.TextBox txtKeywords;
        protected global::System.Web.UI.WebControls.LinkButton lbtnSearch;
        protected global::System.Web.UI.WebControls.Repeater rptList1;
        protected global::System.Web.UI.WebControls.TextBox txtPageNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageContent;
    }
}

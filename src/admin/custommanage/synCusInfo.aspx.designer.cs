namespace SelraDex.Web.admin.custommanage
{
    public partial class synCusInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.LinkButton btnGZZ;
        protected global::System.Web.UI.WebControls.LinkButton btnNC;
        protected global::System.Web.UI.WebControls.LinkButton btnDelete;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategoryId;
        protected global::System.Web.UI.WebControls.DropDownList ddlProperty;
        protected global::System.Web.UI.WebControls.TextBox txtKeywords;
        protected global::System.Web.UI.WebControls.LinkButton lbtnSearch;
        protected global::System.Web.UI.WebControls.LinkButton lbtnViewImg;
        protected global::System.Web.UI.WebControls.LinkButton lbtnViewTxt;
    }
}

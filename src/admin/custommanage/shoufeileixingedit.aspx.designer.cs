namespace SelraDex.Web.admin.custommanage
{
    public partial class shoufeileixingedit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlParentId;
        protected global::System.Web.UI.WebControls.TextBox txtSortId;
        protected global::System.Web.UI.WebControls.CheckBox cbIsLock;
        protected global::System.Web.UI.WebControls.TextBox txtksmc;
        protected global::System.Web.UI.WebControls.TextBox txtkswz;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

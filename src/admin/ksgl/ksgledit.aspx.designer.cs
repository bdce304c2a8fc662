namespace SelraDex.Web.admin.ksgl
{
    public partial class ksgledit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlParentId;
        protected global::System.Web.UI.WebControls.TextBox txtSortId;
        protected global::System.Web.UI.WebControls.CheckBox cbIsLock;
        protected global::System.Web.UI.WebControls.TextBox txtksmc;
        protected global::System.Web.UI.WebControls.DropDownList ddlBancileixing;
        protected global::System.Web.UI.WebControls.TextBox txtkswz;
        protected global::System.Web.UI.WebControls.TextBox txtkslogo;
        protected global::System.Web.UI.WebControls.TextBox txtkslogo1;
        protected global::System.Web.UI.WebControls.TextBox txtkslogo2;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtkscontent;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

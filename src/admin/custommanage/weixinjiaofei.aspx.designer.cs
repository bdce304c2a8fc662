namespace SelraDex.Web.admin.custommanage
{
    public partial class weixinjiaofei
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlSsks;
        protected global::System.Web.UI.WebControls.TextBox txtZYH;
        protected global::System.Web.UI.WebControls.TextBox txtHZXM;
        protected global::System.Web.UI.WebControls.TextBox txtCZJE;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

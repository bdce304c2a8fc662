namespace SelraDex.Web.admin.manager
{
    public partial class manager_zfpwd
    {
        protected global::System.Web.UI.WebControls.Label lblUserName;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.TextBox txtzfPassword;
        protected global::System.Web.UI.WebControls.TextBox txtzfPassword1;
    }
}

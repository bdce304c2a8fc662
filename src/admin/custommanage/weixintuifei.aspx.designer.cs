namespace SelraDex.Web.admin.custommanage
{
    public partial class weixintuifei
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox txtJYDH;

        protected global::System.Web.UI.WebControls.Button lbtnSearch;

        protected global::System.Web.UI.WebControls.TextBox txtHZXM;

        protected global::System.Web.UI.WebControls.TextBox txtZYH;

        protected global::System.Web.UI.WebControls.TextBox txtWXKT;

        protected global::System.Web.UI.WebControls.TextBox txtCZRY;

        protected global::System.Web.UI.WebControls.TextBox txtTFJE;

        protected global::System.Web.UI.WebControls.TextBox txtSQMM;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

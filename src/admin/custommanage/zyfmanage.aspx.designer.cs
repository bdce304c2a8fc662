namespace SelraDex.Web.admin.custommanage
{
    public partial class zyfmanage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField txtRYRQ;
        protected global::System.Web.UI.WebControls.TextBox txtZYH;
        protected global::System.Web.UI.WebControls.Button lbtnSearch;
        protected global::System.Web.UI.WebControls.TextBox txtHZXM;
        protected global::System.Web.UI.WebControls.TextBox txtSZBQ;
        protected global::System.Web.UI.WebControls.TextBox txtYJJLJ;
        protected global::System.Web.UI.WebControls.TextBox txtFYZJE;
        protected global::System.Web.UI.WebControls.TextBox txtYJJYE;
        protected global::System.Web.UI.WebControls.TextBox txtWXGZLJ;
        protected global::System.Web.UI.WebControls.TextBox txtTFJE;
        protected global::System.Web.UI.WebControls.TextBox txtSQMM;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

namespace SelraDex.Web.admin.custommanage
{
    public partial class ywtjmanagetuifei
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField txtRYRQ;
        protected global::System.Web.UI.WebControls.TextBox txtDDBH;
        protected global::System.Web.UI.WebControls.Button lbtnSearch;
        protected global::System.Web.UI.WebControls.HiddenField txtOpenid;
        protected global::System.Web.UI.WebControls.TextBox txtJYDX;
        protected global::System.Web.UI.WebControls.TextBox txtJYJE;
        protected global::System.Web.UI.WebControls.TextBox txtJYSJ;
        protected global::System.Web.UI.WebControls.TextBox txtKTFJE;
        protected global::System.Web.UI.WebControls.TextBox txtTFJE;
        protected global::System.Web.UI.WebControls.TextBox txtSQMM;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

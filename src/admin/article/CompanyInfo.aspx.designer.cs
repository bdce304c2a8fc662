namespace SelraDex.Web.admin.article
{
    public partial class CompanyInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txtTitle;
        protected global::System.Web.UI.WebControls.TextBox txtImgUrl;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtContent;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

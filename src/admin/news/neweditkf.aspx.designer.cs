namespace SelraDex.Web.admin.news
{
    public partial class neweditkf
    {
        protected global::System.Web.UI.WebControls.HiddenField hidartid;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtContent;
        protected global::System.Web.UI.WebControls.TextBox txtImgUrl;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtMainContent;
        protected global::System.Web.UI.WebControls.TextBox txtSortId;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTitle;
    }
}

namespace SelraDex.Web.admin.questionreply
{
    public partial class replyedit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidartid;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtquestion;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtContent;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

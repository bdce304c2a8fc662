namespace SelraDex.Web.admin.custommanage
{
    public partial class wxbill
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txtStart;
        protected global::System.Web.UI.WebControls.TextBox txtEnd;
        protected global::System.Web.UI.WebControls.LinkButton btnSave;
        protected global::System.Web.UI.WebControls.LinkButton export;
        protected global::System.Web.UI.WebControls.Repeater rptList;
    }
}

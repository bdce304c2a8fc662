namespace SelraDex.Web.admin.yymanage
{
    public partial class bancilist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.LinkButton btnDelete;
        protected global::System.Web.UI.WebControls.Repeater rptList;
    }
}

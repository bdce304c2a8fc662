namespace SelraDex.Web.admin.news
{
    public partial class newurl
    {
        protected global::System.Web.UI.WebControls.Label lblreply;
    }
}

namespace SelraDex.Web.admin.zjpb
{
    public partial class Update
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}

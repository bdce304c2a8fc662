namespace SelraDex.Web.chengshifuwu
{
    public partial class JYInput
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button btnPost;
    }
}

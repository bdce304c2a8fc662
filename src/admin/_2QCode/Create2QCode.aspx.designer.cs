namespace SelraDex.Web.admin._2QCode
{
    public partial class Create2QCode
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl iframe1;
    }
}

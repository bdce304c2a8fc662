namespace SelraDex.Web.sytaren.Question
{
    public partial class TXL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
    }
}

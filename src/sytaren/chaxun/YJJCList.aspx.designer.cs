namespace SelraDex.Web.sytaren.chaxun
{
    public partial class YJJCList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
    }
}

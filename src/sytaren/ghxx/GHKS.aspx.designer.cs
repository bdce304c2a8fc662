namespace SelraDex.Web.sytaren.ghxx
{
    public partial class GHKS
    {
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
    }
}

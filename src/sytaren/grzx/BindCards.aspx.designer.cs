namespace SelraDex.Web.sytaren.grzx
{
    public partial class BindCards
    {
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
    }
}

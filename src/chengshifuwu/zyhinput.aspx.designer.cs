namespace SelraDex.Web.chengshifuwu
{
    public partial class zyhinput
    {
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
    }
}

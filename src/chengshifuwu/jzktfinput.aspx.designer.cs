namespace SelraDex.Web.chengshifuwu
{
    public partial class jzktfinput
    {
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
    }
}

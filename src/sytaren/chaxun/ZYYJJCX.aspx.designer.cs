namespace SelraDex.Web.sytaren.chaxun
{
    public partial class ZYYJJDetail
    {
        protected global::System.Web.UI.WebControls.HiddenField hidsyxh;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
    }
}

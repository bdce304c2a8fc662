namespace SelraDex.Web.chengshifuwu
{
    public partial class jzkcz
    {
        protected global::System.Web.UI.WebControls.HiddenField hidid;
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
        protected global::System.Web.UI.WebControls.TextBox txtCardname;
        protected global::System.Web.UI.WebControls.TextBox txtCardno;
        protected global::System.Web.UI.WebControls.TextBox txtCurYE;
    }
}

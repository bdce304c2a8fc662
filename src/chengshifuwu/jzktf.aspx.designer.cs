namespace SelraDex.Web.chengshifuwu
{
    public partial class jzktf
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.HiddenField hidid;

        protected global::System.Web.UI.WebControls.HiddenField hidopenid;

        protected global::System.Web.UI.WebControls.HiddenField hidwid;

        protected global::System.Web.UI.WebControls.TextBox txtCardno;

        protected global::System.Web.UI.WebControls.TextBox txtCardname;

        protected global::System.Web.UI.WebControls.TextBox txtCurYE;

        protected global::System.Web.UI.WebControls.TextBox txtCZLJ;

        protected global::System.Web.UI.WebControls.Button btnPost;

        protected global::System.Web.UI.WebControls.Button btnDel;
    }
}

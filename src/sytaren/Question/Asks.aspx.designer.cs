namespace SelraDex.Web.sytaren.Question
{
    public partial class Asks
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidStatus;
        protected global::System.Web.UI.WebControls.HiddenField hidErrInfo;
        protected global::System.Web.UI.WebControls.DropDownList cmbWTLX;
        protected global::System.Web.UI.WebControls.TextBox txtWTNR;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.Button btnPost;
    }
}

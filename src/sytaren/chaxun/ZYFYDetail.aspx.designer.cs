namespace SelraDex.Web.sytaren.chaxun
{
    public partial class ZYFYDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.HiddenField hidwid;

        protected global::System.Web.UI.WebControls.HiddenField hidopenid;

        protected global::System.Web.UI.WebControls.HiddenField hidCardNo;

        protected global::System.Web.UI.WebControls.HiddenField hidStartDate;
    }
}

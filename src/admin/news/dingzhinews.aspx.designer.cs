namespace SelraDex.Web.admin.news
{
    public partial class dingzhinews
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.LinkButton btnSend;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidNewsid;

        protected global::System.Web.UI.WebControls.Repeater rptList;
    }
}

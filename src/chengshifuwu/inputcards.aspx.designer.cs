namespace SelraDex.Web.chengshifuwu
{
    public partial class inputcards
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidpbmxid;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidyscode;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidghhx;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidksdm;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidtype;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidwid;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidopenid;

        protected global::System.Web.UI.WebControls.Button Button1;
    }
}

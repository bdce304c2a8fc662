namespace SelraDex.Web.admin.custommanage
{
    public partial class weixintuifeidd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.HiddenField hidTFDH;

        protected global::System.Web.UI.WebControls.Label txtJYDH;

        protected global::System.Web.UI.WebControls.Label txtHZXM;

        protected global::System.Web.UI.WebControls.Label txtLXDH;

        protected global::System.Web.UI.WebControls.Label txtWXKT;

        protected global::System.Web.UI.WebControls.Label txtTFJE;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_gongju;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

namespace SelraDex.Web.admin.custommanage
{
    public partial class ywtjtuifeidd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidTFDH;
        protected global::System.Web.UI.WebControls.Label txtDDBH;
        protected global::System.Web.UI.WebControls.HiddenField txtOpenid;
        protected global::System.Web.UI.WebControls.Label txtJYDX;
        protected global::System.Web.UI.WebControls.Label txtJYJE;
        protected global::System.Web.UI.WebControls.Label txtJYSJ;
        protected global::System.Web.UI.WebControls.Label txtKTFJE;
        protected global::System.Web.UI.WebControls.Label txtTFJE;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_gongju;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

namespace SelraDex.Web.admin.yymanage
{
    public partial class yuyueqiandaoedit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.HiddenField hidid;

        protected global::System.Web.UI.WebControls.TextBox txtriqi;

        protected global::System.Web.UI.WebControls.TextBox txtksid;

        protected global::System.Web.UI.WebControls.TextBox txtysid;

        protected global::System.Web.UI.WebControls.TextBox txtshijian;

        protected global::System.Web.UI.WebControls.TextBox txtcardno;

        protected global::System.Web.UI.WebControls.TextBox txthzxm;

        protected global::System.Web.UI.WebControls.TextBox txtlxdh;

        protected global::System.Web.UI.WebControls.DropDownList ddlYyzt;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

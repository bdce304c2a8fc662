namespace SelraDex.Web.admin.yymanage
{
    public partial class kspbbedit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlRiqi;
        protected global::System.Web.UI.WebControls.DropDownList ddlSsks;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

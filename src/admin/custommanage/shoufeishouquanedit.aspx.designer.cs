namespace SelraDex.Web.admin.custommanage
{
    public partial class shoufeishouquanedit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.DropDownList ddlSsks;

        protected global::System.Web.UI.WebControls.DropDownList ddlZhuanjia;

        protected global::System.Web.UI.WebControls.CheckBox cbIsLock;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}

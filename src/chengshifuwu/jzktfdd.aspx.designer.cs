namespace SelraDex.Web.chengshifuwu
{
    public partial class jzktfdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidcardno;
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
        protected global::System.Web.UI.WebControls.HiddenField hidcardname;
        protected global::System.Web.UI.WebControls.HiddenField hidjzkye;
        protected global::System.Web.UI.WebControls.HiddenField hidtotal_fee;
    }
}

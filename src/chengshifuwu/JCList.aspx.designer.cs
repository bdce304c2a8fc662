namespace SelraDex.Web.chengshifuwu
{
    public partial class JCList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidCardNo;
        protected global::System.Web.UI.WebControls.HiddenField hidcardtype;
    }
}

namespace SelraDex.Web.chengshifuwu
{
    public partial class ysdetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

namespace SelraDex.Web.chengshifuwu
{
    public partial class jfrecord
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

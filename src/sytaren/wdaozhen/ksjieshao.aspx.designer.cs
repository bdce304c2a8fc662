namespace SelraDex.Web.sytaren.wdaozhen
{
    public partial class ksjieshao
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

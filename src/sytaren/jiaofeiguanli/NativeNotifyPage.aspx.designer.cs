namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    public partial class NativeNotifyPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

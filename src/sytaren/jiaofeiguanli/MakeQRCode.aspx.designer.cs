namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    public partial class MakeQRCode
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    public partial class JFCardsel
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

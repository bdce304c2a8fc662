namespace SelraDex.Web.weixin.ucard
{
    public partial class consumeList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidStatus;
        protected global::System.Web.UI.WebControls.HiddenField hidErrInfo;
        protected global::System.Web.UI.WebControls.Image imgTopPic;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HidAppId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HidWebSite;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HidWid;
        protected global::System.Web.UI.WebControls.Literal litXFStr;
    }
}

/*
 * Sends the visitor into WeChat's OAuth2 authorize flow for the account given by wid. The URL uses
 * that account's AppId and the snsapi_base scope, and its return address is BindingList.aspx on
 * this site with the same wid.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.BLL;
using SelraDex.Common;
using LitJson;
using SelraDex.WeiXinComm;
using SelraDex.Model;

namespace SelraDex.Web.weixin.ucard
{
    public class BindingTemp : WeiXinPage
    {
        protected HtmlForm form1;
        protected int wid;
        protected string url = "";
        BLL.wx_userweixin bll = new BLL.wx_userweixin();
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            // The account record supplies the AppId placed in the authorize URL.
            Model.wx_userweixin weixin = bll.GetModel(wid);
          url = "https://open.weixin.qq.com/connect/oauth2/authorize?appid=" + weixin.AppId + "&redirect_uri="+ MyCommFun.getWebSite()+ "/weixin/ucard/BindingList.aspx?wid=" + wid + "&response_type=code&scope=snsapi_base&state=123#wechat_redirect";

          Response.Redirect(url);
        }
    }
}

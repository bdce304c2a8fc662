/*
 * Resolves the visitor's WeChat openid, takes it from the query string or asks the platform for it
 * using the account's AppId and AppSecret, and stops with an alert if none is found. It then gets
 * an access token for the account, fetches the user's nickname and redirects to Asks.aspx with
 * wid, openid and the URL-encoded nickname.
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
using SelraDex.Web.weixin;

namespace SelraDex.Web.sytaren.Question
{
    public class skipPage : WeiXinPage
    {
        protected HtmlForm form1;
        protected Label Label1;
        protected string openid = "";
        protected int wid = 0;
        protected string nickname = "";
        protected string access_token = "";
        BLL.wx_userweixin bll = new BLL.wx_userweixin();

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            Model.wx_userweixin weixin = bll.GetModel(wid);
            if (openid == "" || openid == null)
                openid = weixin == null ? "" : MyCommFun.GetOpenId(weixin.AppId, weixin.AppSecret);
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
                return;
            }
            WeiXinCRMComm com = new WeiXinCRMComm();
            string tokenerr = "";
            string token = com.getAccessToken(wid,out tokenerr);
            nickname = MyCommFun.GetUserInfo(token, openid);
            // The nickname is URL-encoded because it may contain spaces, non-ASCII text or URL
            // delimiters.
            Response.Redirect("Asks.aspx?wid="+wid+"&openid=" + openid + "&nickname=" + Server.UrlEncode(nickname));
        }
    }
}

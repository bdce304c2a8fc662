/*
 * Redirect page for WeChat visitors. After OnlyWeiXinLook, it loads the account named by wid and
 * gets the visitor's openid with the account's AppId and AppSecret. It then gets an access token
 * for the account through WeiXinCRMComm, looks up the visitor's nickname with that token, and
 * redirects to the question page. The steps must run in this order, because each one uses the
 * result of the one before.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.WeiXinComm;
using SelraDex.BLL;
using SelraDex.Model;
namespace SelraDex.Web.weixin.ucard
{
    public partial class skipPage : WeiXinPage
    {
        protected string openid = "";  //微信openid
        protected int wid = 0;     //商家id
        protected string nickname = "";
        protected string access_token = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        
        protected void Page_Load(object sender, EventArgs e)
        {
            //不容许电脑访问
            OnlyWeiXinLook();
            
            //商家编号
            wid = MyCommFun.RequestInt("wid");
            SelraDex.Model.wx_userweixin modelwx = this.bll.GetModel(this.wid);
            
            

            //得到openid
            openid = MyCommFun.GetOpenId(modelwx.AppId, modelwx.AppSecret);
            
            //得到nickname
            WeiXinCRMComm wxpub = new WeiXinCRMComm();
            string Err = "";
            // The token request reports errors through the out parameter instead of throwing.
            access_token = wxpub.getAccessToken(wid, out Err);
            // The nickname is URL-encoded in the redirect because it can hold non-ASCII or
            // reserved characters. wid and openid are appended as they are.
            nickname = MyCommFun.GetUserInfo(access_token, openid);
            
            //跳转到问答页面
            Response.Redirect("../../sytaren/Question/Asks.aspx?wid=" + wid + "&openid=" + openid + "&nickname=" + Server.UrlEncode(nickname));
           
        }
       
    }
}

/*
 * Entry point that only redirects. It reads the wid account id from the request and loads that
 * account. Using the account's AppId and AppSecret, it gets the visitor's openid through
 * MyCommFun.GetOpenId. It then sends the visitor to consumeList.aspx with wid, openid and m=0.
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

namespace SelraDex.Web.weixin.ucard
{
    public partial class consume : System.Web.UI.Page
    {
        protected string openid = "";
        protected int wid = 0;     //商家id
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.wx_consumerecord consumebll = new SelraDex.BLL.wx_consumerecord();
        protected void Page_Load(object sender, EventArgs e)
        {
            //商家编号
            wid = MyCommFun.RequestInt("wid");
            // The account's AppId and AppSecret are needed before the openid can be obtained.
            SelraDex.Model.wx_userweixin modelwx = this.bll.GetModel(this.wid);

            //得到openid
            openid = MyCommFun.GetOpenId(modelwx.AppId, modelwx.AppSecret);

            // wid and openid are appended to the URL without encoding.
            Response.Redirect("consumeList.aspx?wid=" + wid + "&openid=" + openid + "&m=0");
        }
    }

}

/*
 * Prepares the WeChat outpatient prescription list page. Page_Load resolves the visitor's openid
 * on every request, falling back to GetOpenId with the account's AppId and AppSecret, and ends the
 * response with an alert when none is found. Only on the first load does it build BottomMenu, the
 * footer links carrying wid and the encoded openid.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
namespace SelraDex.Web.sytaren.chaxun
{
    public partial class MZCFList : SelraDex.Web.weixin.WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");

            SelraDex.Model.wx_userweixin model = bll.GetModel(wid);
            if (openid == "" || openid == null)
                openid = model == null ? "" : MyCommFun.GetOpenId(model.AppId, model.AppSecret);
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
            }
            else
            {
                if (!IsPostBack)
                {
                    // Encoded once and reused in both links; apostrophes left after UrlEncode
                    // become %27 so the value cannot close the single-quoted location string.
                    string encOpenid = HttpUtility.UrlEncode(openid).Replace("'", "%27");
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + encOpenid + "&wid=" + wid + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + encOpenid + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";

                }
            }

        }



    }
}

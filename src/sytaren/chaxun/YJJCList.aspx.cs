/*
 * Builds the bottom navigation menu for a WeChat page from the wid and openid query values. When
 * openid is missing, it is fetched through MyCommFun.GetOpenId with the AppId and AppSecret of the
 * wx_userweixin record loaded by wid. If it is still empty, an alert script is written and the
 * response ends. Otherwise BottomMenu gets four list items, on first load only.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.WeiXinComm;
using SelraDex.Model;
using SelraDex.BLL;
namespace SelraDex.Web.sytaren.chaxun
{
    public partial class YJJCList : SelraDex.Web.weixin.WeiXinPage
    {
        public string openid = "";
        public int wid = 0;

        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();

        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            this.wid = MyCommFun.RequestInt("wid");
            this.openid = MyCommFun.QueryString("openid");
            SelraDex.Model.wx_userweixin mode_userweixin = bll.GetModel(wid);
            // GetModel may return null for an unknown wid; openid then becomes empty instead of
            // reading the model's fields.
            if (openid == "" || openid == null)
                openid = mode_userweixin == null ? "" : MyCommFun.GetOpenId(mode_userweixin.AppId, mode_userweixin.AppSecret);

            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                // Response.End stops the page here, so no menu is built without an openid.
                Response.End();
            }
            else
            {             
                if (!IsPostBack)
                {
                    // Apostrophes become %27 after URL encoding because the value sits inside a
                    // single-quoted JavaScript string in the onclick attribute.
                    string encOpenid = HttpUtility.UrlEncode(openid).Replace("'", "%27");
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + encOpenid + "&wid=" + wid.ToString() + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid.ToString() + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid.ToString() + "&openid=" + encOpenid + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
            }
        }
    }
}

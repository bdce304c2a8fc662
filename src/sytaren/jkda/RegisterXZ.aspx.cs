/*
 * Mobile intro page. On first load it resolves the visitor's openid from the query string or
 * through the account loaded by wid, stores openid and wid in hidden fields, and builds the bottom
 * menu links. Its button redirects to ArchRegister.aspx with the values from those hidden fields.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.Templates;

namespace SelraDex.Web.sytaren.jkda
{
    public class RegisterXZ : SelraDex.Web.weixin.WeiXinPage
    {
        protected HtmlForm form1;
        protected HiddenField hidopenid;
        protected HiddenField hidwid;
        protected Button btnPost;

        public string openid = "";
        public int wid = 0;
        public string BottomMenu = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            if (!IsPostBack)
            {
                SelraDex.Model.wx_userweixin jdzd = bll.GetModel(wid);
                // Only an empty or null openid triggers the lookup with the account's AppId and
                // AppSecret.
                if (openid == "" || openid == null)
                {
                    try
                    {
                        openid = MyCommFun.GetOpenId(jdzd.AppId, jdzd.AppSecret);
                    }
                    catch
                    {
                        // A failed lookup sends the visitor to the URL from GetJKDAUrl.
                        Response.Redirect(GetJKDAUrl());
                    }
                }
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                    return;
                }
                else
                {
                    // The hidden fields carry openid and wid into the button postback, where the
                    // query-string path above is not run again.
                    hidopenid.Value = openid;
                    hidwid.Value = wid.ToString();

                    // UrlEncode leaves apostrophes unencoded, so each one is turned into %27 to
                    // keep it from closing the single-quoted JavaScript string.
                    this.BottomMenu = BottomMenu + "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "&wid=" + wid + "'\">免费咨询</span></li>";
                    this.BottomMenu = BottomMenu + "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    this.BottomMenu = BottomMenu + "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "\">手机预约</a></li>";
                    this.BottomMenu = BottomMenu + "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
            }
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            // The values are read from the hidden fields set on first load rather than from the
            // current query string.
            string Url = "ArchRegister.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString();
            Response.Redirect(Url);
        }
    }
}

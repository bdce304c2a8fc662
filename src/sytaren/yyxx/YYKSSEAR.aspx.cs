/*
 * Collects an appointment date and forwards it, with the account id and the visitor's openid, to
 * the department list. On the first request Page_Load reads wid and openid from the query string
 * and falls back to MyCommFun.GetOpenId with the account's AppId and AppSecret. It then stores
 * both values in hidden fields and builds BottomMenu. Postbacks skip that setup and read the
 * hidden fields, so the button handlers depend on a first load having filled them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YYKSSEAR : SelraDex.Web.weixin.WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        /// <summary>
        /// Built only on the first request, so it stays empty on postbacks.
        /// </summary>
        public string BottomMenu = "";

        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");
                SelraDex.Model.wx_userweixin sm = bll.GetModel(wid);

                if (openid == "" || openid == null)
                {
                    try
                    {
                        openid = MyCommFun.GetOpenId(sm.AppId, sm.AppSecret);

                    }
                    catch
                    {
                        // Any exception while fetching the openid sends the visitor to GetZXYYUrl;
                        // Redirect ends the response, so the alert below is not reached.
                        Response.Redirect(GetZXYYUrl());
                    }
                }
                // An empty openid stops the page with an alert, and Response.End prevents the rest
                // from rendering.
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                }
                else
                {
                    // Prefills today's date in the yyyy-MM-dd form that btnPost_OnClick later
                    // parses.
                    startDate.Value = System.DateTime.Now.ToString("yyyy-MM-dd");
                    // The hidden fields carry wid and openid across postbacks, because the public
                    // fields reset on every request.
                    hidwid.Value = wid.ToString();
                    hidopenid.Value = openid.ToString();

                    #region 菜单底部

                    if (!IsPostBack)
                    {
                        // openid is URL-encoded once, then encoded again for each context: as an
                        // HTML attribute in the href, and as a JavaScript string plus an HTML
                        // attribute inside the onclick.
                        string urlOpenid = HttpUtility.UrlEncode(hidopenid.Value.ToString());
                        BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(urlOpenid)) + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                        BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                        BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.HtmlAttributeEncode(urlOpenid) + "\">手机预约</a></li>";
                        BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Today passes because the comparison uses today's midnight, while any earlier day shows
        /// an alert and stays on the page. The placeholder text or an empty field redirects with an
        /// empty dtime.
        /// </summary>
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string dtime;
            DateTime inputDate;
            if (startDate.Value != "请选择预约日期" & startDate.Value != "")
            {
                if (!DateTime.TryParse(startDate.Value, out inputDate))
                {
                    Response.Write("<script>alert('日期格式错误');</script>");
                    return;
                }
                if (inputDate >= Convert.ToDateTime(DateTime.Now.ToShortDateString() + " 00:00:00"))
                {
                    // Drops the separators, so a yyyy-MM-dd input becomes eight digits in yyyyMMdd
                    // order.
                    dtime = Convert.ToDateTime(startDate.Value).ToString("yyyyMMdd");
                }
                else
                {
                    Response.Write("<script>alert('不能预约往日信息');</script>");
                    return;
                }
            }
            else
            {
                dtime = "";
            }
            Response.Redirect("YYKS.aspx?dtime=" + dtime + "&wid=" + hidwid.Value + "&openid=" + hidopenid.Value + "");
        }

        protected void reset_OnClick(object sender, EventArgs e)
        {
            // Reuses wid and openid from the hidden fields, since the public fields are empty on
            // postback.
            Response.Redirect("YYJLSEL.aspx?wid=" + hidwid.Value + "&openid=" + hidopenid.Value + "");
        }
}
}

/*
 * Lets a patient pick a visit date before going on to the appointment pages. On first load the
 * page gets the openid from the query string, or else from the platform using the account's AppId
 * and AppSecret. It then stores wid and openid in hidden fields, preselects today's date and
 * builds the bottom menu links. The buttons later read those hidden fields to pass on the same wid
 * and openid.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Web.weixin;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class DLYYKSSEAR : WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string BottomMenu = "";

        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();



        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                OnlyWeiXinLook();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");

                SelraDex.Model.wx_userweixin model = bll.GetModel(wid);

                if (openid == "" || openid == null)
                {
                    try
                    {
                        // The redirect in the catch ends the request, so a failed lookup never
                        // reaches the empty-openid check.
                        openid = MyCommFun.GetOpenId(model.AppId, model.AppSecret);
                    }
                    catch
                    {

                        //错误页面
                        Response.Redirect(GetZXYYUrl());
                    }
                }

                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                }
                else
                {
                    startDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
                    hidwid.Value = wid.ToString();
                    hidopenid.Value = openid.ToString();
                    if (!IsPostBack)
                    {
                        // QueryValue URL-encodes and then HTML-attribute-encodes for href values.
                        // ScriptQueryValue adds JavaScript string encoding between those two
                        // steps, because these values sit in a quoted script string inside an
                        // onclick attribute.
                        BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + ScriptQueryValue(hidopenid.Value.ToString()) + "&wid=" + ScriptQueryValue(hidwid.Value.ToString()) + "'\">免费咨询</span></li>";
                        BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + QueryValue(hidwid.Value.ToString()) + "\">立即通话</a></li>";
                        BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + QueryValue(openid) + "\">手机预约</a></li>";
                        BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";

                    }

                }

            }
        }
        protected void btnPost_OnClick(object sender, EventArgs e)
        {


            string dtimestr;
            DateTime inputDate;
            // The placeholder text and an empty field both mean no date, which passes on an empty
            // dtime. The & operator evaluates both tests but gives the same result as && here.
            if (startDate.Value != "请选择预约日期" & startDate.Value != "") //必要判断
            {
                // Comparing with today's midnight accepts any time today and every later day;
                // yesterday or earlier shows an alert and stays on the page, as does text that is no date.
                if (!DateTime.TryParse(startDate.Value, out inputDate))
                {
                    Response.Write("<script>alert('日期格式错误');</script>");
                    return;
                }
                if (inputDate >= Convert.ToDateTime(DateTime.Now.ToShortDateString() + " 00:00:00"))
                {
                    dtimestr = Convert.ToDateTime(startDate.Value).ToString("yyyy-MM-dd");
                }
                else
                {
                    Response.Write("<script>alert('不能预约往日信息');</script>");
                    return;
                }
            }
            else
                dtimestr = "";


            Response.Redirect("DLYYKS.aspx?dtime=" + dtimestr + "&wid=" + hidwid.Value + "&openid=" + hidopenid.Value );
        }


        protected void reset_OnClick(object sender, EventArgs e)
        {
            // Goes to DLYYJLSEL.aspx and carries over the same wid and openid.
            Response.Redirect("DLYYJLSEL.aspx?wid=" + hidwid.Value + "&openid=" + hidopenid.Value);
        }

        private static string QueryValue(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(value ?? ""));
        }

        private static string ScriptQueryValue(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value ?? "")));
        }

    }
}

/*
 * WeChat in-app payment page. On first load it reads the payer, amount and card details from the
 * query string and asks JsApiPay for a unified order and the JS-API parameter string. It stores
 * that string in the per-request wxJsApiParam property and writes an order summary table straight
 * into the response. The order number shown is taken from the timeStamp entry of the parameter
 * string, and the status from the return_code line of the order result. Any exception on that path
 * prints its message and hides the submit button.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Web.sytaren.jiaofeiguanli.business;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    public class JsApiPayPage : SelraDex.Web.weixin.WeiXinPage
    {
        protected HtmlForm form1;
        protected HtmlInputHidden strHtml;
        protected Button submit;

        /// <summary>
        /// 获取、设置wxJsApiParam
        /// </summary>
        public static string wxJsApiParam
        {
            // The property is static, but its value lives in HttpContext.Current.Items, so it
            // belongs to one request. It reads back null when unset or when the stored value is
            // not a string.
            get { return HttpContext.Current.Items["wxJsApiParam"] as string; }
            set { HttpContext.Current.Items["wxJsApiParam"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {

                OnlyWeiXinLook();
                string openid = Request.QueryString["openid"];
                string total_fee = Request.QueryString["total_fee"];
                string cardno = Request.QueryString["cardno"];
                string cardname = Request.QueryString["cardname"];
                string wid = Request.QueryString["wid"];
                //就诊卡充值；门诊缴费；住院预交金存取
                string entertype = Request.QueryString["entertype"];

                // Only openid and total_fee are required; the card fields may be absent.
                if (string.IsNullOrEmpty(openid) || string.IsNullOrEmpty(total_fee))
                {
                    Response.Write("<span style='color:#FF0000;font-size:20px'>" + "页面传参出错,请返回重试" + "</span>");
                    submit.Visible = false;
                }
                else
                {
                    //使用统一支付接口,把openid,商品名称，价格等传过去
                    JsApiPay jsApiPay = new JsApiPay(this);
                    //加载传过来的openid
                    jsApiPay.openid = Request.QueryString["openid"];

                    try
                    {
                        // total_fee is taken as whole yuan and converted to fen, so "25" becomes
                        // 2500. A decimal such as "25.5" throws FormatException and ends in the
                        // catch.
                        jsApiPay.total_fee = int.Parse(total_fee) * 100;
                        WxPayData unifiedOrderResult = jsApiPay.GetUnifiedOrderResult(cardno,cardname,wid,"1");
                        wxJsApiParam = jsApiPay.GetJsApiParameters();//获取H5调起JS API参数                        

                        Log.Debug(this.GetType().ToString(), "wxJsApiParam : " + wxJsApiParam);
                        string DD = "";
                        string FKZT = "";
                        //在页面上显示订单信息
                        string ss = wxJsApiParam.Replace("{", "");
                        ss = ss.Replace("}", "");
                        string[] arr1 = ss.Split(',');
                        foreach (var item in arr1)
                        {
                            if (item.ToString().Contains("timeStamp"))
                            {
                                string[] arr2 = item.ToString().Split(':');
                                foreach (var item2 in arr2)
                                {
                                    // If the value itself contained a colon, the last piece
                                    // without "timeStamp" wins.
                                    if (!item2.ToString().Contains("timeStamp"))
                                    {
                                        DD = item2.ToString();
                                    }
                                }
                            }
                        }
                        // ToPrintStr output is split on <br> regardless of case, and the
                        // return_code line minus its prefix becomes the status. A later matching
                        // line overwrites an earlier one.
                        string[] arr = System.Text.RegularExpressions.Regex.Split(unifiedOrderResult.ToPrintStr(), "<br>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        foreach (var item in arr)
                        {
                            if (item.Contains("return_code"))
                            {
                                FKZT = item.Replace("return_code=", "");
                            }
                        }
                        Response.Write("  <header class=\"header\"><section class=\"fix navbar\"><a class=\"ico-home\" href=\"\"><span>ico</span></a><div id=\"title\">康宁诊所</div></section><h3 class=\"description\">诚信、博爱、精湛、进取</h3></header>");
                        Response.Write("<table class=\"ui-table ui-border\"><thead><tr><th colspan=\"2\"><font color=\"#339ee2\">就诊卡充值</font></th></tr>");
                        // Every value that comes from the request or the order is HTML-encoded
                        // before it is written.
                        Response.Write("</thead><tbody><tr><td>订 单 编 号</td><td>" + Server.HtmlEncode(DD) + "</td></tr><tr><td>订 单 状 态</td><td>" + Server.HtmlEncode(FKZT) + "</td></tr><tr><td>就 诊 卡 号</td><td><font color=\"#FF0000\">" + Server.HtmlEncode(cardno) + "</font></td></tr><tr><td>持卡人姓名</td><td>" + Server.HtmlEncode(cardname) + "</td></tr><tr><td><font color=\"#FF0000\">充 值 金 额</font></td><td><a href=\"#\">" + Server.HtmlEncode(total_fee) + "元</a></td></tr>");
                        Response.Write("<tr><th colspan=\"2\"><font color=\"#FF0000\">请仔细确认您充值的就诊卡号和姓名无误！</font></th></tr></tbody></table> ");

                    }
                    catch (System.Exception ex)
                    {
                        // The exception text is encoded as well, and hiding submit stops the page
                        // from offering payment.
                        Response.Write("<span style='color:#FF0000;font-size:20px'>" + Server.HtmlEncode(ex.Message) + "</span>");
                        submit.Visible = false;
                    }
                }
            }
        }
    }
}

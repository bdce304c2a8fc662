/*
 * Shows an order confirmation for a WeChat JSAPI payment. On first load it takes openid, total_fee
 * and card details from the query, asks JsApiPay for a unified order and the JSAPI parameters, and
 * writes header and order-detail HTML straight into the response. The parameters are kept in
 * wxJsApiParam. Any exception hides the submit control and writes an error message instead.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Web.sytaren.jiaofeiguanli.business;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;
using System.Web.Script.Serialization;

namespace SelraDex.Web.chengshifuwu
{
    public partial class jsapipaypage : weixin.WeiXinPage
    {

        /// <summary>
        /// This static property is backed by HttpContext.Current.Items, so each request sees only
        /// its own value and the value does not outlive the request.
        /// </summary>
        public static string wxJsApiParam
        {
            get { return HttpContext.Current.Items["_wxJsApiParam"] as string; }
            set { HttpContext.Current.Items["_wxJsApiParam"] = value; }
        }


        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                string openid = Request.QueryString["openid"];
                string total_fee = Request.QueryString["total_fee"];
                string cardno = Request.QueryString["cardno"];
                string gfcus_name = Request.QueryString["cardname"];
                string szbq = Request.QueryString["szbq"];
                string wid = Request.QueryString["wid"];
                string entertype = Request.QueryString["entertype"];
                // openid and total_fee are required; the other query values may be null.
                if (String.IsNullOrEmpty(openid) || String.IsNullOrEmpty(total_fee))
                {
                    Response.Write("<span style='color:#FF0000;font-size:20px'>" + "页面传参出错,请返回重试" + "</span>");
                    submit.Visible = false;
                }
                else
                {
                    JsApiPay _JsApiPay = new JsApiPay(this);
                    _JsApiPay.openid = openid;

                    try
                    {
                        // total_fee must parse as an int; a non-numeric amount throws and is
                        // handled by the catch below.
                        _JsApiPay.total_fee = int.Parse(total_fee);
                        WxPayData unifiedOrderResult = _JsApiPay.GetUnifiedOrderResult(cardno, gfcus_name, wid, "2");
                        wxJsApiParam = _JsApiPay.GetJsApiParameters();
                        Log.Debug(this.GetType().ToString(), "wxJsApiParam : " + wxJsApiParam);

                        // The timestamp is taken from the JSON text by removing the braces, then
                        // splitting on commas and then on colons. From the timeStamp pair, the
                        // last piece that does not contain "timeStamp" is kept, with any quotes
                        // left in place.
                        var wxJsApiParam2 = wxJsApiParam.Replace("{", "");
                        wxJsApiParam2 = wxJsApiParam2.Replace("}", "");
                        string[] arrJson = wxJsApiParam2.Split(',');
                        string timestamp = "";
                        foreach (var item in arrJson)
                        {
                            if (item.ToString().Contains("timeStamp"))
                            {
                                string[] t1 = item.ToString().Split(':');
                                foreach (var item1 in t1)
                                {
                                    if (!item1.ToString().Contains("timeStamp"))
                                    {
                                        timestamp = item1.ToString();
                                    }
                                }
                            }
                        }

                        // The printed order result is split on <br>, and the piece containing
                        // return_code, with its "return_code=" prefix removed, is shown as the
                        // order status.
                        string[] allvalue = System.Text.RegularExpressions.Regex.Split(unifiedOrderResult.ToPrintStr(), "<br>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        string return_code = "";
                        foreach (var av in allvalue)
                        {
                            if (av.Contains("return_code"))
                            {
                                return_code = av.Replace("return_code=", "");
                            }
                        }

                        Response.Write("  <header class=\"header\"><section class=\"fix navbar\"><a class=\"ico-home\" href=\"https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_APP_ID&redirect_uri=http://hospital.example/sytaren/grzx/BindCards.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect\"><span>ico</span></a><div id=\"title\">示例诊所</div></section><h3 class=\"description\">诚信、博爱、精湛、进取</h3></header>");
                        Response.Write("<table class=\"ui-table ui-border\"><thead><tr><th colspan=\"2\"><font color=\"#339ee2\">住院预交金</font></th></tr>");
                        // total_fee is divided by 100 for display; for example, 12345 shows as
                        // 123.45元. The query-supplied cardno, cardname and szbq values are
                        // HTML-encoded before output.
                        Response.Write("</thead><tbody><tr><td>订 单 编 号</td><td>" + timestamp + "</td></tr><tr><td>订 单 状 态</td><td>" + return_code + "</td></tr><tr><td>住  院 号</td><td>" + HttpUtility.HtmlEncode(cardno) + "</td></tr><tr><td>患 者 姓 名</td><td>" + HttpUtility.HtmlEncode(gfcus_name) + "</td></tr></tr><tr><td>所 在 病 区</td><td>" + HttpUtility.HtmlEncode(szbq) + "</td></tr><tr><td>交 费 金 额</td><td><a href=\"#\">" + (Convert.ToDecimal(total_fee) / 100).ToString() + "元</a></td></tr>");
                        Response.Write("<tr><th colspan=\"2\"><font color=\"#FF0000\">请仔细确认订单信息无误！</font></th></tr></tbody></table> ");
                    }
                    catch (Exception)
                    {
                        // Any exception during ordering or output ends here: the failure message
                        // is written and submit is hidden.
                        Response.Write("<span style='color:#FF0000;font-size:20px'>" + "下单失败，请返回重试" + "</span>");
                        submit.Visible = false;
                    }
                }
            }
        }

    }
}

/*
 * Looks up a paid order (flag '5') by the trade number in the query string and shows it on labels.
 * On submit, it sends a refund for the displayed amount to the payment service through Refund.Run
 * and reads the reply as key=value pieces. Only a reply with return_code and result_code SUCCESS
 * and return_msg OK leads to local changes: the order's refundable balance is lowered, a refund
 * row is added, an operator record is written and the payer gets a template message. The labels
 * and hidden fields filled on first load carry the order data into the postback. Every outcome
 * ends with an alert that returns to ywtjmanagetuifei.aspx.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Net;
using System.IO;
using SelraDex.Web.UI;
using SelraDex.WeiXinComm;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.admin.custommanage
{
    public partial class ywtjtuifeidd : ManagePage
    {
        /// <summary>
        /// Filled in btnSubmit_Click from GetAdminInfo; its user_name and real_name become the
        /// operator fields of the refund record.
        /// </summary>
        protected SelraDex.Model.manager admin_info;
        protected void Page_Load(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_yuanwaitijian", MXEnums.ActionEnum.View.ToString()); //检查权限
            string ddbh = SelraDex.Common.MXRequest.GetQueryString("ddbh");
            string tuifejine = SelraDex.Common.MXRequest.GetQueryString("tuifejine");
            if (!IsPostBack)
            {

                // The refund amount comes from the query string and is shown in a label, not an
                // input, so the submit refunds whatever amount the opening link carried.
                txtTFJE.Text = tuifejine;
                GetOrderInfo(ddbh);
            }
        }
        //根据输入的卡号查询订单信息
        protected void GetOrderInfo(string cardno)
        {
            // The argument is matched against the tradeno column, so it must be the order's trade
            // number.
            if (!string.IsNullOrEmpty(cardno))
            {
                // Only flag '5' rows match, so the flag '6' refund rows inserted by
                // btnSubmit_Click never load here.
                string sql = @"SELECT     id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender
FROM         dbo.YY_JZKCZ WHERE flag='5' and tradeno=@tradeno";
                DataTable ds = DbHelperSQL.Query(sql, new SqlParameter("@tradeno", cardno)).Tables[0];
                if (ds.Rows.Count > 0)
                {

                    txtDDBH.Text = ds.Rows[0]["tradeno"].ToString();
                    // remark holds the payment text with the order number, which the submit strips
                    // down to the out trade number.
                    hidTFDH.Value = ds.Rows[0]["remark"].ToString();
                    txtJYDX.Text = ds.Rows[0]["cardname"].ToString();
                    // The cardno column holds the payer's openid; it becomes the message recipient
                    // and is copied into the refund row.
                    txtOpenid.Value = ds.Rows[0]["cardno"].ToString();
                    txtJYJE.Text = ds.Rows[0]["totalje"].ToString();
                    txtJYSJ.Text = ds.Rows[0]["createdate"].ToString();
                    // issender holds the remaining refundable amount, which each successful refund
                    // lowers.
                    txtKTFJE.Text = ds.Rows[0]["issender"].ToString();

                }
                else
                {
                    JscriptMsg("没有查询到此订单编号信息！", "back", "Error");

                }
            }
            else
            {
                JscriptMsg("订单编号不能为空！", "back", "Error");
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            //获取微信公众账
            SelraDex.Model.wx_userweixin userweixin = GetWeiXinCode();
            this.admin_info = this.GetAdminInfo();
            string ddbh = txtDDBH.Text.Trim();
            string openid = txtOpenid.Value.ToString();
            string jydx = txtJYDX.Text.Trim();
            string tuifeijine = txtTFJE.Text.Trim();
            string xmlstr = "";
            string tuifeidh = txtTFJE.Text.Trim();
            bool refunded = false;
            try
            {
                #region 
                // Removes the fixed payment-remark prefix written with the order so that only the
                // payment service's order number remains.
                string out_trade_no = hidTFDH.Value.ToString().Replace("驾驶人体检交费，财付通订单号：", "").Trim();
                string transaction_id = txtDDBH.Text.Trim();
                // Both amounts are multiplied by 100 to turn yuan into fen. A label that is not
                // numeric makes Convert.ToDecimal throw, which lands in the catch below before any
                // refund is sent.
                string outRefundNo = SelraDex.Web.sytaren.jiaofeiguanli.business.Refund.Run(out_trade_no, transaction_id, (Convert.ToDecimal(this.txtJYJE.Text.Trim()) * 100).ToString(), (Convert.ToDecimal(this.txtTFJE.Text.ToString()) * 100).ToString());

                string return_code = "";
                string result_code = "";
                string return_msg = "";
                string refund_id = "";
                
                // The reply is a run of "key=value" pieces joined by <br>, in any letter case;
                // each piece is split out here.
                string[] msg0 = System.Text.RegularExpressions.Regex.Split(outRefundNo.ToString(), "<br>", System.Text.RegularExpressions.RegexOptions.IgnoreCase); 

                // Matching uses Contains, so a key missing from the reply leaves its variable
                // empty, and that fails the success check below.
                foreach (string msg in msg0) 
                { 
                    if (msg.Contains("return_code")) 
                    { 
                        return_code = msg.Replace("return_code=", ""); 
                    } 
                    if (msg.Contains("result_code")) 
                    { 
                        result_code = msg.Replace("result_code=", ""); 
                    } 
                    if (msg.Contains("return_msg")) 
                    { 
                        return_msg = msg.Replace("return_msg=", ""); 
                    } 
                    if (msg.Contains("refund_id")) 
                    { 
                        refund_id = msg.Replace("refund_id=", ""); 
                    } 
                } 
                #endregion
                // All three values must match; otherwise nothing is written locally.
                if (return_code == "SUCCESS" && result_code == "SUCCESS" && return_msg == "OK")
                {
                    refunded = true;
                    string sql0 = "update YY_JZKCZ set issender=@issender where tradeno=@tradeno";
                    // The new balance is the remaining refundable amount minus this refund: 100 −
                    // 30 stores "70" for the order row.
                    int rows = DbHelperSQL.ExecuteSql(sql0,
                        new SqlParameter("@issender", (Convert.ToDecimal(txtKTFJE.Text.Trim()) - Convert.ToDecimal(txtTFJE.Text.Trim())).ToString()),
                        new SqlParameter("@tradeno", transaction_id));
                    // If no row is updated, the refund has already gone through at the payment
                    // service, and the alert below says so.
                    if (rows > 0)
                    {
                        // The refund row uses the service's refund_id as its tradeno and flag '6',
                        // and records the amount both as totalje and issender.
                        string sql1 = @"INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender) " +
                            @" VALUES  (@tradeno,@cardno,@cardname,@totalje,'6',@remark,@createdate,@issender)";
                        if (DbHelperSQL.ExecuteSql(sql1,
                            new SqlParameter("@tradeno", refund_id),
                            new SqlParameter("@cardno", openid),
                            new SqlParameter("@cardname", jydx),
                            new SqlParameter("@totalje", txtTFJE.Text.Trim().ToString()),
                            new SqlParameter("@remark", "驾驶人体检退费，财付通订单号：" + transaction_id + "，退款单号：" + refund_id),
                            new SqlParameter("@createdate", DateTime.Now.ToString()),
                            new SqlParameter("@issender", txtTFJE.Text.Trim().ToString())) > 0)
                        {

                            // The refund record is only written after both the balance update and
                            // the refund row have succeeded.
                            if (InsertTFRecord(refund_id, admin_info.user_name, admin_info.real_name, this.txtDDBH.Text.Trim(), this.txtJYJE.Text.Trim(), this.txtTFJE.Text.Trim()))
                            {
                                WeiXinCRMComm weixin = new WeiXinCRMComm();
                                string stokenmesg = "";
                                // The access token is requested for account id 3; the message text
                                // from getAccessToken is not used.
                                string sToken = weixin.getAccessToken(3, out stokenmesg);
                                StringBuilder sb = new StringBuilder();
                                // Builds the template message JSON by concatenation: it goes to
                                // the payer's openid, with the order number, amount, current time
                                // and an arrival notice as keywords.
                                sb.Append("{\"touser\":\"" + this.txtOpenid.Value.ToString() + "\",");
                                sb.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                                sb.Append("\"url\":\"\",");
                                sb.Append("\"topcolor\":\"#FF0000\",");
                                sb.Append("\"data\":{");
                                sb.Append("\"first\":{\"value\":\"您好:" + jydx.Replace("\\", "\\\\").Replace("\"", "\\\"") + "您已退费成功。 \",\"color\":\"#173177\"},");
                                sb.Append("\"keyword1\":{\"value\":\"" + txtDDBH.Text.Trim() + "\",\"color\":\"#173177\"},");
                                sb.Append("\"keyword2\":{\"value\":\"" + this.txtTFJE.Text.Trim() + "元\",\"color\":\"#173177\"},");
                                sb.Append("\"keyword3\":{\"value\":\"" + DateTime.Now + "\",\"color\":\"#173177\"},");
                                sb.Append("\"keyword4\":{\"value\":\"1-3个工作日内，具体时间以银行通知为准。\",\"color\":\"#173177\"},");
                                sb.Append("\"remark\":{\"value\":\"退款费用将自动退回您的付款账户，请留意账户变化。【某健康服务站】\",\"color\":\"#DC143C\"}}}");
                                string m2 = sb.ToString();
                                // The reply in resCont is not read, so the success alert shows
                                // whatever the message service returns.
                                string resCont = Send(sToken, m2);

                                ShowConfirmAlert("退费成功，本次退费按照您的微信支付订单原路退回！", "ywtjmanagetuifei.aspx");
                            }
                            else
                            {
                                ShowConfirmAlert("插入微信退费记录失败,请联系管理员。！", "ywtjmanagetuifei.aspx");
                            }
                        }
                    }
                    else
                    {
                        ShowConfirmAlert("更新微信本地数据库可退费余额时候失败，收费系统退费失败，但钱已经微信退回！", "ywtjmanagetuifei.aspx");
                    }
                   
                }
                else
                {
                    ShowConfirmAlert("微信端退费失败，请联系管理员！", "ywtjmanagetuifei.aspx");
                }
            }
            catch (Exception ex)
            {

                // Any exception ends here; one thrown after the payment service accepted the refund
                // says that the money went back.
                ShowConfirmAlert(refunded ? "微信已退费，但本地记录或通知出错，请联系管理员！" : "网络故障退费失败，请联系管理员！", "ywtjmanagetuifei.aspx");

            }

        }
        /// <summary>
        /// Writes one operator refund record, with nulls turned into empty strings; returns true
        /// when at least one row is inserted. The order amount (jyje) goes into column jydx.
        /// </summary>
        protected bool InsertTFRecord(string tuikaundahao, string czyh, string czym, string ddbh, string jyje, string tfje)
        {
            string sql = "INSERT INTO HD_YWTJTFJL  (tuikaundahao,czry,czxm,ddbh,jydx,tfje)     VALUES   (@tuikaundahao,@czry,@czxm,@ddbh,@jydx,@tfje)";
            if (DbHelperSQL.ExecuteSql(sql,
                new SqlParameter("@tuikaundahao", tuikaundahao ?? ""),
                new SqlParameter("@czry", czyh ?? ""),
                new SqlParameter("@czxm", czym ?? ""),
                new SqlParameter("@ddbh", ddbh ?? ""),
                new SqlParameter("@jydx", jyje ?? ""),
                new SqlParameter("@tfje", tfje ?? "")) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Posts the JSON to the template-message endpoint with the token in the query string and
        /// returns the raw reply text.
        /// </summary>
        public static string Send(string access_token, string postData)
        {
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }
        /// <summary>
        /// Sends postData as a UTF-8 POST with a fresh cookie container per call and returns the
        /// whole response body decoded as UTF-8. GetResponse throws a WebException on an error
        /// status, and that exception reaches the caller.
        /// </summary>
        public static string PostUrl(string url, string postData)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(postData);

            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;

            CookieContainer cookieContainer = new CookieContainer();
            req.CookieContainer = cookieContainer;//注意，自动重定向后，cookie丢失问题。微信自动重定向流程：oauth2->userinfo
            req.AllowAutoRedirect = true;
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            // ContentLength is the UTF-8 byte count, not the character count; each Chinese
            // character in the message takes three bytes.
            req.ContentLength = data.Length;


            Stream reqStream = req.GetRequestStream();
            reqStream.Write(data, 0, data.Length);
            reqStream.Close();

            HttpWebResponse rsp = (HttpWebResponse)req.GetResponse();//如果不是微信连接溢出此行代码直接调用也能正常的转向到相应的连接。

            Stream stream = rsp.GetResponseStream();
            StreamReader respStreamReader = new StreamReader(stream, Encoding.UTF8);

            string content = respStreamReader.ReadToEnd();
            rsp.Close();



            return content;
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

    }
}

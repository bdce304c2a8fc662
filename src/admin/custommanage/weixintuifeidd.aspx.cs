/*
 * Refunds a card top-up paid through WeChat. On first load the trade number and amount come from
 * the query string, and GetOrderInfo fills the read-only labels from the matching top-up row. On
 * submit, btnSubmit_Click looks the trade up again, calls Refund.Run and parses its
 * "<br>"-separated reply. Only when the reply reports success does it lower the original row's
 * received amount and insert a refund row. If the sum it counted as refunded matches the requested
 * amount, it sends a WeChat template message through Send and PostUrl and reports success. Amounts
 * move between yuan in the labels and database and fen (yuan × 100) for the payment calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.DBUtility;
using System.Net;
using System.IO;
using System.Web.UI.WebControls;
using BLL = SelraDex.BLL;
using MODEL = SelraDex.Model;
using SelraDex.Web.sytaren.jiaofeiguanli.business;
using System.Web.UI.HtmlControls;
using SelraDex.WeiXinComm;
using SelraDex.Web.UI;
using System.Web;
using System.Web.UI;
namespace SelraDex.Web.admin.custommanage
{
    public partial class weixintuifeidd : ManagePage
    {
        /// <summary>
        /// Set in btnSubmit_Click and used for the operator name fields of the refund row.
        /// </summary>
        protected SelraDex.Model.manager admin_info = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The permission check runs on every request, postbacks included, before any
            // query-string value is used.
            ChkAdminLevel("weixin_weixintuifei", MXEnums.ActionEnum.View.ToString()); //检查权限

            // Despite the parameter name "cardno", this value is a trade number and goes into the
            // trade-number label.
            string jiaoyidanhao = MXRequest.GetQueryString("cardno");
            string refundmoney = MXRequest.GetQueryString("tuifejine");

            // The labels are filled only on the first request. On postback their Text comes back
            // from view state, and btnSubmit_Click reads it from there.
            if (!Page.IsPostBack)
            {
                txtJYDH.Text = jiaoyidanhao;
                GetOrderInfo(jiaoyidanhao);
                txtTFJE.Text = refundmoney;
                //生成退费单号
                hidTFDH.Value = DateTime.Now.ToString("yyyyMMddHHmmss");//根据时间生成日期，精确到秒

            }
        }

        /// <summary>
        /// The guard tests the label text, not the argument, so Page_Load must set txtJYDH before
        /// calling. The query matches the argument only against top-up rows with flag '10' created
        /// within the last 360 days, and it copies the first matching row into the labels. If
        /// nothing matches, an error message with the "back" target is shown.
        /// </summary>
        protected void GetOrderInfo(string cardno)
        {

            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            if (!string.IsNullOrEmpty(txtJYDH.Text.Trim()))
            {
                string strsql1 = "SELECT  *  FROM [dbo].[YY_JZKCZ] WHERE tradeno=@tradeno and flag ='10'  and CAST(createdate as datetime) >= cast('" + DateTime.Now.AddDays(-360) + "' as datetime)";
                DataTable dtyjk = DbHelperSQL.Query(strsql1, new SqlParameter("@tradeno", cardno ?? "")).Tables[0];
                if (dtyjk.Rows.Count > 0)
                {
                    txtJYDH.Text = dtyjk.Rows[0]["tradeno"].ToString();
                    txtHZXM.Text = dtyjk.Rows[0]["cardname"].ToString();

                    txtLXDH.Text = dtyjk.Rows[0]["cardno"].ToString();

                    // The WeChat payment label shows the row's issender value, the amount that
                    // btnSubmit_Click lowers after a refund.
                    txtWXKT.Text = dtyjk.Rows[0]["issender"].ToString();
                }
                else
                {
                    base.JscriptMsg("未查询到交易订单号！", "back", "Error");
                }
            }
        }

        /// <summary>
        /// The amount is converted before the try block, so a non-numeric amount label throws out
        /// of the handler before any lookup. The refund amount is converted to fen: for example, a
        /// label reading 12.5 gives cztfje = 1250.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {

            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            admin_info = GetAdminInfo(); ;
            string jine = txtTFJE.Text.Trim();
            decimal cztfje = Convert.ToDecimal(txtTFJE.Text.Trim()) * 100;//退费金额,单位分
            string date = DateTime.Now.ToShortDateString();//格式2015-11-14   11月14日前的当天能查到退费单号
            // The lookup takes flag '10' rows up to the end of today, newest id first, and only
            // row 0 is used. The date text comes from ToShortDateString, so its format follows the
            // server culture.
            string strsql = "SELECT  * FROM YY_JZKCZ WHERE tradeno=@tradeno and flag ='10'  and CAST(createdate as datetime) <= cast('" + date + " 23:59:59' as datetime) order by id desc";
            DataTable dt = DbHelperSQL.Query(strsql, new SqlParameter("@tradeno", txtJYDH.Text.Trim())).Tables[0];

            // Refund numbers are a timestamp to the second, so two refunds made within the same
            // second get the same number.
            string tuikuanorderno = DateTime.Now.ToString("yyyyMMddHHmmss");//退款单号

            if (dt.Rows.Count > 0)
            {
                // irefundfee adds up, in fen, the amount whose refund row was written, and is
                // later compared with the requested amount. refunded records that the remote
                // refund succeeded, so the catch block can tell that case apart from a failure
                // before the money moved.
                int num = 0;
                decimal irefundfee = 0;//财付通成功退款总金额
                bool refunded = false;

                //调用退款接口
                try
                {
                    //将取出值分割为单号及查询串
                    string cpsjinfotrim = dt.Rows[0]["remark"].ToString().Replace("微信刷卡支付：", "").Trim();
                    string orderno = dt.Rows[0]["tradeno"].ToString();

                    // Both amounts are passed in fen as strings: the original row's totalje × 100
                    // as the total, and cztfje as the refund. The trimmed remark is passed first.
                    string returnString = Refund.Run(cpsjinfotrim, orderno, (Convert.ToDecimal(dt.Rows[0]["totalje"].ToString()) * 100).ToString(), cztfje.ToString());

                    //解析退款API返回的报文
                    string strreturn_code = "";//返回值
                    string strresult_code = "";
                    string strreturn_msg = "";
                    string strrefundid = "";//微信现金前单号
                    // The reply is split on "<br>" in any letter case. Each piece is treated as
                    // "key=value" and matched by substring, so a later matching piece overwrites
                    // an earlier one.
                    string[] strsplit = System.Text.RegularExpressions.Regex.Split(returnString.ToString(), "<br>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    foreach (string str in strsplit)
                    {
                        if (str.Contains("return_code"))
                        {
                            strreturn_code = str.Replace("return_code=", "");
                        }
                        if (str.Contains("result_code"))
                        {
                            strresult_code = str.Replace("result_code=", "");
                        }
                        if (str.Contains("return_msg"))
                        {
                            strreturn_msg = str.Replace("return_msg=", "");
                        }
                        if (str.Contains("refund_id"))
                        {
                            strrefundid = str.Replace("refund_id=", "");
                        }
                    }
                    // All three checks must pass. Any other reply takes the failure branch, which
                    // returns before any database change.
                    if (strreturn_code == "SUCCESS" && strresult_code == "SUCCESS" && strreturn_msg == "OK")//返回值为退款流程走完，ok说明退款成功
                    {
                        // This is set before the database writes, so an exception after this point
                        // is reported as "refunded, but local record failed" rather than as a
                        // failed refund.
                        refunded = true;

                        //更新实收
                        string strupdate2 = "update YY_JZKCZ set issender=@issender where tradeno=@tradeno";
                        // The refund is subtracted in yuan from the original issender, and every
                        // row with this trade number is updated. For example, issender 50 and
                        // cztfje 1250 give 50 − 12.5 = 37.5.
                        int resultact = DbHelperSQL.ExecuteSql(strupdate2,
                            new SqlParameter("@issender", (Convert.ToDecimal(dt.Rows[0]["issender"].ToString()) - Convert.ToDecimal(cztfje) / 100).ToString()),
                            new SqlParameter("@tradeno", orderno));
                        // The refund row is inserted only if the update touched at least one row.
                        // If it touched none, irefundfee stays 0 and the later comparison fails.
                        if (resultact > 0)
                        {
                            string sfxmlx = "";
                            if (!string.IsNullOrEmpty(dt.Rows[0]["sfxmlx"].ToString()))
                            {
                                sfxmlx = dt.Rows[0]["sfxmlx"].ToString();
                            }
                            else
                            {
                                sfxmlx = "";
                            }
                            //新增一条负记录
                            String strsql1 = "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm,sfxmlx)"
                                           + "      VALUES  (@tradeno,@cardno,@cardname,@totalje,'11',@remark,@createdate,@issender,@czyh,@czxm,@sfxmlx)";
                            SqlParameter[] parameters = {
                                new SqlParameter("@tradeno", tuikuanorderno),
                                new SqlParameter("@cardno", txtLXDH.Text.Trim()),
                                new SqlParameter("@cardname", txtHZXM.Text.Trim()),
                                new SqlParameter("@totalje", jine),
                                new SqlParameter("@remark", "微信在线退费，财付通订单号：" + orderno + "，退款单号：" + strrefundid),
                                new SqlParameter("@createdate", DateTime.Now.ToString()),
                                new SqlParameter("@issender", (Convert.ToDecimal(cztfje) / 100).ToString()),
                                new SqlParameter("@czyh", admin_info.user_name ?? ""),
                                new SqlParameter("@czxm", admin_info.real_name ?? ""),
                                new SqlParameter("@sfxmlx", sfxmlx)
                            };
                            int result = DbHelperSQL.ExecuteSql(strsql1, parameters);
                            if (result > 0)
                            {
                                num++;
                                // Only one row can be inserted, so irefundfee ends up either 0 or
                                // cztfje.
                                irefundfee += cztfje;
                            }
                        }

                    }
                    else//退款失败
                    {

                        base.JscriptMsg("退款失败，请返回重试!", "weixintuifei.aspx", "Error");
                        return;
                    }


                }
                catch (Exception)
                {
                    base.JscriptMsg(refunded ? "微信已退费，但本地记录出错，请联系管理员！" : "退款失败，请返回重试!", "weixintuifei.aspx", "Error");
                    return;
                }
                //判断成功退款总金额是否与需退金额相同

                if (irefundfee == Convert.ToDecimal(jine) * 100)
                {

                    //微信退款通知
                    WeiXinCRMComm cls = new WeiXinCRMComm();
                    string ErrInfo = "";
                    // The access token is fetched for the current account's id, the same account
                    // that GetWeiXinCode returned above.
                    string AccessToken = cls.getAccessToken(model.id, out ErrInfo);
                    StringBuilder datajson = new StringBuilder();
                    // The recipient is taken from the czyh column of the original top-up row.
                    datajson.Append("{\"touser\":\"" + dt.Rows[0]["czyh"].ToString() + "\",");
                    datajson.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                    datajson.Append("\"url\":\"\",");
                    datajson.Append("\"topcolor\":\"#FF0000\",");
                    datajson.Append("\"data\":{");
                    // Backslashes and double quotes in the patient name are escaped, so a name
                    // containing them does not break the hand-built JSON.
                    datajson.Append("\"first\":{\"value\":\"您好，" + txtHZXM.Text.Trim().Replace("\\", "\\\\").Replace("\"", "\\\"") + "您已退费成功。\",\"color\":\"#173177\"},");
                    datajson.Append("\"keyword1\":{\"value\":\"" + tuikuanorderno + "\",\"color\":\"#173177\"},");
                    // irefundfee is in fen, so dividing by 100 gives yuan: for example, 1250 shows
                    // as 12.5元.
                    datajson.Append("\"keyword2\":{\"value\":\"" + irefundfee / 100 + "元\",\"color\":\"#173177\"},");
                    datajson.Append("\"keyword3\":{\"value\":\"" + DateTime.Now + "\",\"color\":\"#173177\"},");
                    datajson.Append("\"keyword4\":{\"value\":\"1-3个工作日内，具体时间以银行通知为准。\",\"color\":\"#173177\"},");
                    datajson.Append("\"remark\":{\"value\":\"本次退费按照您的微信支付订单原路退回,每笔款项将自动退回您的付款账户，请留意账户变化。【示例门诊部】\",\"color\":\"#DC143C\"}}}");
                    string msg = datajson.ToString();
                    // Send is outside the try block, so a network exception here propagates. The
                    // reply text is kept in result, and the success message below does not depend
                    // on it.
                    string result = Send(AccessToken, msg);

                    base.JscriptMsg("退费成功!本次退费金额" + jine + "元。", "jiuzhenkatuifeilist.aspx", "Success");

                }
                else
                {
                    base.JscriptMsg("退费不成功，请务必致电咨询!", "jiuzhenkatuifeilist.aspx", "Error");
                    return;
                }
            }
            else
            {
                base.JscriptMsg("没有微信充值记录!", "jiuzhenkatuifeilist.aspx", "Error");
                return;
            }
        }
        /// <summary>
        /// 发送模板消息
        /// </summary>
        /// <param name="access_token"></param>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string Send(string access_token, string postData)
        {
            // The access token goes in the query string of the template-send endpoint. The JSON is
            // sent as the request body through PostUrl.
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }
        /// <summary>
        /// Post方式访问URL
        /// </summary>
        /// <param name="url">访问的地址</param>
        /// <param name="postData">数据流</param>
        /// <returns></returns>
        public static string PostUrl(string url, string postData)
        {
            //数据流转为字符串
            byte[] bs = Encoding.UTF8.GetBytes(postData);
            // Every call gets a new cookie container, so no cookies are shared between calls.
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            CookieContainer cook = new CookieContainer();
            req.CookieContainer = cook;
            req.AllowAutoRedirect = true;//自动跳转获取会话ID
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            // ContentLength is the UTF-8 byte count, not the character count, so a body with
            // Chinese text declares its full length.
            req.ContentLength = bs.Length;
            Stream reqs = req.GetRequestStream();
            reqs.Write(bs, 0, bs.Length);
            // The request stream must be closed before GetResponse, or the body is not completed.
            reqs.Close();

            // GetResponse throws WebException for failed requests, so any exception propagates to
            // the caller.
            HttpWebResponse resp = (HttpWebResponse)req.GetResponse() as HttpWebResponse;

            Stream streams = resp.GetResponseStream();
            StreamReader respResult = new StreamReader(streams, Encoding.UTF8);
            string tet = respResult.ReadToEnd();
            resp.Close();
            return tet;
        }
    }
}

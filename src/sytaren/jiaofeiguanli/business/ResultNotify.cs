/*
 * Handles WeChat Pay result notifications for card recharge, inpatient deposits and driver medical
 * exam fees. ProcessNotify reads the notification and requires a transaction_id. It re-queries the
 * order through WxPayApi and uses SameOrder to check that out_trade_no, total_fee and attach
 * match. It then splits attach into card number, card name, account id and payment kind. When
 * YY_JZKCZ has no row for the trade number yet, it records the payment, posts it to the HIS tables
 * by kind, and sends a template message through Send and PostUrl. Finally it answers the payment
 * backend with a SUCCESS XML reply.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;
using System.Data;
using SelraDex.DBUtility;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.WeiXinComm;
using System.Net;
using System.IO;
namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    /// <summary>
    /// 支付结果通知回调处理类
    /// 负责接收微信支付后台发送的支付结果并对订单有效性进行验证，将验证结果反馈给微信支付后台
    /// </summary>
    public class ResultNotify : Notify
    {
        /// <summary>
        /// The page is kept by the base class and supplies the Response used for every reply.
        /// </summary>
        public ResultNotify(Page page) : base(page){}

        public override void ProcessNotify(){
            WxPayData notifyData = GetNotifyData();

            //检查支付结果中transaction_id是否存在
            if(!notifyData.IsSet("transaction_id")){
               
                //若transaction_id不存在，则立即返回结果给微信支付后台
                WxPayData res = new WxPayData();
                // A FAIL reply tells the payment backend the notification was not accepted.
                res.SetValue("return_code", "FAIL");
                res.SetValue("return_msg", "支付结果中微信订单号不存在");
                Log.Error(this.GetType().ToString(), "The Pay result is error : " + res.ToXml());
                page.Response.Write(res.ToXml());
                // Response.End stops the request, so nothing below runs for a notification without
                // a transaction id.
                page.Response.End();
            }

            string transaction_id = notifyData.GetValue("transaction_id").ToString();

            //查询订单，判断订单真实性，并核对订单号、金额和附加数据
            WxPayData orderData = QueryOrderResult(transaction_id);
            // Rejects the notification when the order query did not fully succeed or when
            // out_trade_no, total_fee or attach differ. For example, a notified total_fee of 100
            // against a queried 200 gets FAIL.
            if(orderData == null || !SameOrder(notifyData, orderData)){
                //若订单查询失败，则立即返回结果给微信支付后台
                WxPayData res = new WxPayData();
                res.SetValue("return_code", "FAIL");
                res.SetValue("return_msg", "订单查询失败");
                Log.Error(this.GetType().ToString(), "Order query failure : " + res.ToXml());
                page.Response.Write(res.ToXml());
                page.Response.End();
            }
            string out_trade_no =  notifyData.GetValue("out_trade_no").ToString();
            string transaction = notifyData.GetValue("transaction_id").ToString();
            string total_fee =  notifyData.GetValue("total_fee").ToString();
            string attach = notifyData.GetValue("attach").ToString();
            // The payer id comes from sub_openid and is used for the local record and the template
            // message recipient.
            string cardno=""; string cardname = ""; string lx=""; string pagelx=""; string openid = notifyData.GetValue("sub_openid").ToString();
            // attach is expected as four pipe-separated parts. For example, 'A123|Name|3|1' gives
            // cardno A123, cardname Name, pagelx 3 (access token and HIS connection) and lx 1
            // (payment kind).
            if (!String.IsNullOrEmpty(attach) && attach.Contains("|"))
            {
                cardno = attach.Split('|')[0].ToString();
                cardname = attach.Split('|')[1].ToString();
                pagelx = attach.Split('|')[2].ToString();
                lx = attach.Split('|')[3].ToString();
            }
            // An existing row for this trade number means the payment was already recorded. All
            // recording and messaging is then skipped and only the SUCCESS reply is sent, so
            // repeated notifications are not booked twice.
            string sql = "SELECT id,tradeno,cardno,cardname,totalje,flag,remark,createdate,issender  FROM YY_JZKCZ  where tradeno='" + SqlSafe(out_trade_no) + "' ";
            DataTable dt= DbHelperSQL.Query(sql).Tables[0];

            WeiXinCRMComm WeiXinCRM = new WeiXinCRMComm();
            string Msg = "";
            // The token is fetched before branching because every kind that sends a template
            // message needs it; pagelx must parse as an integer here.
            string accessToken = WeiXinCRM.getAccessToken(Convert.ToInt32(pagelx), out Msg);

            if (dt.Rows.Count == 0)
            {
                //就诊卡充值
                if (lx == "1")
                {
                    // total_fee is in fen and is divided by 100 for yuan, so 2500 is stored as 25.
                    // The same yuan amount also goes into issender, flag is '1' and czyh holds the
                    // openid.
                    string strSql = "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)" +
                                    "      VALUES  ('" + SqlSafe(out_trade_no) + "','" + SqlSafe(cardno) + "','" + SqlSafe(cardname) + "','" + (Convert.ToDecimal(total_fee) / 100).ToString() + "','1','就诊卡充值，财付通订单号：" + SqlSafe(transaction) +
                                    "','" + System.DateTime.Now.ToString() + "','" + (Convert.ToDecimal(total_fee) / 100).ToString() + "','" + SqlSafe(openid) + "','')";


                    // HIS posting happens only after the local insert reports affected rows.
                    if (DbHelperSQL.ExecuteSql(strSql) > 0)
                    {
                        // Re-reads the row just inserted to get its id, which serves as the HIS
                        // link and duplicate key (sjh).
                        string tradesql = "SELECT     id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender FROM         YY_JZKCZ where tradeno='" + SqlSafe(out_trade_no) + "'";
                        DataTable tradedt = DbHelperSQL.Query(tradesql).Tables[0];

                        // Maps the card number to a HIS patient id; without a match, the literal
                        // null is placed into the next query.
                        string junzhunsql = "select * from SF_BRXXK   where cardno = '" + SqlSafe(cardno) + "'";
                        DataTable junzhundt = DbHelperSQL.QueryHIS(junzhunsql, Convert.ToInt32(pagelx.ToString()), "HIS").Tables[0];
                        string hissql = " select  xh,yjye from YY_JZBRK(nolock) where patid= " + (junzhundt.Rows.Count > 0 ? junzhundt.Rows[0]["patid"].ToString() : "null") + " and jlzt = 0 ";
                        DataTable hisDT = DbHelperSQL.QueryHIS(hissql, Convert.ToInt32(pagelx.ToString()), "HIS").Tables[0];
                        if (hisDT.Rows.Count > 0)
                        {
                            // The new balance is the current yjve plus the payment. For example,
                            // yjye 10.00 plus total_fee 500 gives 15.00, written as yje of the new
                            // prepayment row.
                            Decimal hisYjye = Convert.ToDecimal(hisDT.Rows[0]["yjye"].ToString()) + Convert.ToDecimal(total_fee) / 100;
                            // Skips the insert when a row with this memo already carries the local
                            // id as sjh, guarding against posting the same payment twice.
                            string hisyujiesql = "select * from  YY_JZBRYJK where memo='微信支付充入' and sjh='" + tradedt.Rows[0]["id"].ToString().Trim() + "'";
                            DataTable hisyujiedt = DbHelperSQL.QueryHIS(hisyujiesql, Convert.ToInt32(pagelx.ToString()), "HIS").Tables[0];
                            if (hisyujiedt.Rows.Count == 0)
                            {
                                // jje holds the paid amount and yje the resulting balance; the
                                // operator code and text are fixed values.
                                string sqlstr = @"insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  
   zffs,khyh,zph,czlb,hcxh,jlzt,memo,sjh,lybz,yytxh)                  
  values(0,0,'" + hisDT.Rows[0]["xh"].ToString() + @"','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,"
    + Convert.ToDecimal(total_fee) / 100 + @",0," + hisYjye + @",'1','',0,'0',null,0,'微信支付充入','" + tradedt.Rows[0]["id"].ToString() + "','4',0) ";

                                if (DbHelperSQL.ExecuteSqlHIS(sqlstr, Convert.ToInt32(pagelx.ToString())) > 0)
                                {
                                    // Runs only after the prepayment row was inserted, adding the
                                    // same amount to both the accumulated total yjlj and the
                                    // balance yjye.
                                    string sqlstrup = "update YY_JZBRK set yjlj=yjlj+" + Convert.ToDecimal(total_fee) / 100 + @",yjye=yjye+" + Convert.ToDecimal(total_fee) / 100 + @"   where xh =  '" + hisDT.Rows[0]["xh"].ToString() + "' ";
                                    if (DbHelperSQL.ExecuteSqlHIS(sqlstrup, Convert.ToInt32(pagelx.ToString())) > 0)
                                    {
                                        // Builds a 14-digit timestamp followed by the last GUID
                                        // segment (12 hex characters), and uses it as both jslsh
                                        // and zflsh.
                                        string kpno = String.Format("{0}{1}", DateTime.Now.ToString("yyyyMMddHHmmss"), Guid.NewGuid().ToString().Split('-')[4]);
                                        string patxiangxi = @"insert into YY_PAYDETAILK(patid,jslsh,zflsh,zflb,mzyjxh,jssjh,zyyjxh,zyjsxh,paytype,paymoney,begintime,endtime,czyh,zfzt,jlzt,yxh,ipdz,wkdz,yyxh)      
  values('" + junzhundt.Rows[0]["patid"].ToString() + "','" + kpno + "','" + kpno + "',0,'" + hisDT.Rows[0]["xh"].ToString() + "',0,0,0,2," + Convert.ToDecimal(total_fee) / 100 + ",convert(char(8),getdate(),112)+convert(char(8),getdate(),8),'','888888',1,0,0,'','',0) ";

                                        // The result of this payment detail insert is not checked.
                                        DbHelperSQL.ExecuteSqlHIS(patxiangxi, Convert.ToInt32(pagelx.ToString()));
                                    }
                                }
                            }
                        }
                    }
                }
                //住院预交金
                if (lx == "2")
                {
                    // Inpatient deposit: same local record as a recharge but with flag '2'; cardno
                    // holds the inpatient number.
                    string strSql = "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)" +
                                    "      VALUES  ('" + SqlSafe(out_trade_no) + "','" + SqlSafe(cardno) + "','" + SqlSafe(cardname) + "','" + (Convert.ToDecimal(total_fee) / 100).ToString() + "','2','住院预交金，财付通订单号：" + SqlSafe(transaction) +
                                    "','" + System.DateTime.Now.ToString() + "','" + (Convert.ToDecimal(total_fee) / 100).ToString() + "','" + SqlSafe(openid) + "','')";


                    if (DbHelperSQL.ExecuteSql(strSql) > 0)
                    {
                        string tradesql = "SELECT     id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender FROM         YY_JZKCZ where tradeno='" + SqlSafe(out_trade_no) + "'";
                        DataTable tradedt = DbHelperSQL.Query(tradesql).Tables[0];
                        //这里是住院挂号的
                        string brsyksql = "select * from ZY_BRSYK   where blh = '" + SqlSafe(cardno) + "' and brzt not in (3,8,9)";
                        DataTable brsykdt = DbHelperSQL.QueryHIS(brsyksql, Convert.ToInt32(pagelx.ToString()), "HIS").Tables[0];

                        if (brsykdt.Rows.Count > 0)
                        {
                            // Requires an open settlement row for the admission; its xh is stored
                            // as jsxh in the deposit row.
                            string brsyksql2 = "select * from ZY_BRJSK where syxh=" + brsykdt.Rows[0]["syxh"].ToString() + " and jszt=0 and ybjszt in (0,1) and jlzt=0 ";
                            DataTable brsykdt2 = DbHelperSQL.QueryHIS(brsyksql2, Convert.ToInt32(pagelx.ToString()), "HIS").Tables[0];
                            if (brsykdt2.Rows.Count > 0)
                            {
                                // The newest deposit row by xh gives the current balance yje; with
                                // no rows the balance stays 0.
                                string brsyksql3 = "select yje from ZYB_BRYJK where syxh=" + brsykdt.Rows[0]["syxh"].ToString() + " order by xh desc";
                                DataTable brsykdt3 = DbHelperSQL.QueryHIS(brsyksql3, Convert.ToInt32(pagelx.ToString()), "HIS").Tables[0];
                                decimal yjye=0;
                                if (brsykdt3.Rows.Count > 0)
                                {
                                    yjye=Convert.ToDecimal(brsykdt3.Rows[0][0].ToString());
                                
                                }

                                // Posts only if the resulting balance is positive. For example,
                                // yje -50 with total_fee 3000 (30 yuan) gives -20, so nothing is
                                // posted.
                                if ((yjye + Convert.ToDecimal(total_fee) / 100) > 0)
                                {
                                    Decimal sumyjye = yjye + Convert.ToDecimal(total_fee) / 100;

                                    //判断是不是已经充入
                                    string hisyujiesql = "select * from ZYB_BRYJK where memo='微信收金额' and memo2='" + tradedt.Rows[0]["id"].ToString().Trim() + "'";
                                    DataTable hisyujiedt = DbHelperSQL.QueryHIS(hisyujiesql, Convert.ToInt32(pagelx.ToString()), "HIS").Tables[0];
                                    if (hisyujiedt.Rows.Count == 0)
                                    {

                                        string sqlstrzy = @"insert ZYB_BRYJK(fpjxh,fph,syxh,czyh,czym,lrrq,jje,dje,yje,  
  zffs,khyh,zph,czlb,jsxh,hcxh,jlzt,jszt,memo,zpdw,ncs ,ylksqxh,ylkzxlsh,ylcardno,jzbrkxh,memo2,bdyhklsh,zpzh,yjjclb)  
  values(0,0,'" + brsykdt.Rows[0]["syxh"].ToString() + @"','55555','微信住院',convert(char(8),getdate(),112)+convert(char(8),getdate(),8)," + Convert.ToDecimal(total_fee) / 100 + @",0," + sumyjye + @",'1','','','0','" + brsykdt2.Rows[0]["xh"].ToString() + @"',null,0,0,'微信收金额','',0,'','','',0,'" + tradedt.Rows[0]["id"].ToString() + @"','','',0)";

                                        if (DbHelperSQL.ExecuteSqlHIS(sqlstrzy, Convert.ToInt32(pagelx.ToString())) > 0)
                                        {
                                            string kpno = String.Format("{0}{1}", DateTime.Now.ToString("yyyyMMddHHmmss"), Guid.NewGuid().ToString().Split('-')[4]);
                                            // Differs from the recharge detail in zflb 2 and
                                            // mzyjxh 0, with the patient id taken from the
                                            // admission row.
                                            string patxiangxi = @"insert into YY_PAYDETAILK(patid,jslsh,zflsh,zflb,mzyjxh,jssjh,zyyjxh,zyjsxh,paytype,paymoney,begintime,endtime,czyh,zfzt,jlzt,yxh,ipdz,wkdz,yyxh)      
  values('" + brsykdt.Rows[0]["patid"].ToString() + "','" + kpno + "','" + kpno + "',2,0,'',0,0,2," + Convert.ToDecimal(total_fee) / 100 + ",convert(char(8),getdate(),112)+convert(char(8),getdate(),8),'','888888',1,0,0,'','',0) ";

                                            DbHelperSQL.ExecuteSqlHIS(patxiangxi, Convert.ToInt32(pagelx.ToString()));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Driver exam fee: stores the openid in the cardno column, with flag '5' and no
                // HIS posting.
                if (lx == "5")
                {
                    string strSql = "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender)" +
                                    "      VALUES  ('" + SqlSafe(out_trade_no) + "','" + SqlSafe(openid.ToString()) + "','" + SqlSafe(cardname) + "','" + (Convert.ToDecimal(total_fee) / 100).ToString() + "','5','驾驶人体检交费，财付通订单号：" + SqlSafe(transaction) +
                                    "','" + System.DateTime.Now.ToString() + "','" + (Convert.ToDecimal(total_fee) / 100).ToString() + "')";
                    if (DbHelperSQL.ExecuteSql(strSql) > 0)
                    {
                    }

                }

                //发送支付成功模板消息
                StringBuilder strTem = new StringBuilder();
                // The message JSON is built by string concatenation. For an lx other than 1, 2 or
                // 5 the builder stays empty, and an empty body is still posted.
                if (lx == "1")
                {
                    strTem.Append("{\"touser\":\"" + openid + "\",");
                    strTem.Append("\"template_id\":\"YOUR_TEMPLATE_ID_CARD_RECHARGE\",");
                    strTem.Append("\"url\":\"\",");
                    strTem.Append("\"topcolor\":\"#FF0000\",");
                    strTem.Append("\"data\":{");
                    strTem.Append("\"first\":{\"value\":\"您已经支付完成一笔就诊卡充值，支付信息如下：\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword1\":{\"value\":\"" + cardname + "\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword2\":{\"value\":\"就诊卡\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword3\":{\"value\":\"" + cardno + "\",\"color\":\"#173177\"},");
                    // Shows the paid amount in yuan, as total_fee divided by 100.
                    strTem.Append("\"keyword4\":{\"value\":\"" + (Convert.ToDecimal(total_fee) / 100).ToString() + "元\",\"color\":\"#173177\"},");
                    strTem.Append("\"remark\":{\"value\":\"您的就诊卡费用已经到账，可持就诊卡直接就诊、取药等。\\n 就诊卡在线退费步骤如下：\\n①请先关注示例医疗机构公众号(扫描二维码等方式关注)。\\n ②选择预约咨讯-->个人中心(绑定就诊卡)\\n②选择费用管理-->就诊卡退费。【示例医疗机构】\",\"color\":\"#FF0000\"}}}");
                }
                else if (lx == "2")
                {
                    strTem.Append("{\"touser\":\"" + openid + "\",");
                    strTem.Append("\"template_id\":\"YOUR_TEMPLATE_ID_INPATIENT_DEPOSIT\",");
                    strTem.Append("\"url\":\"\",");
                    strTem.Append("\"topcolor\":\"#FF0000\",");
                    strTem.Append("\"data\":{");
                    strTem.Append("\"first\":{\"value\":\"您已经支付完成一笔住院预缴款，支付信息如下：\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword1\":{\"value\":\"" + cardname + "\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword2\":{\"value\":\"" + (Convert.ToDecimal(total_fee) / 100).ToString() + "元\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword3\":{\"value\":\"" + System.DateTime.Now.ToString() + "\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword4\":{\"value\":\"" + cardno + "\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword5\":{\"value\":\"" + transaction + "\",\"color\":\"#173177\"},");
                    strTem.Append("\"remark\":{\"value\":\"住院预交金已经到账，出院时直接到住院处窗口办理出院费用结算。\\n祝早日康复！\",\"color\":\"#173177\"}}}");
                }
                else if (lx == "5")
                {
                    strTem.Append("{\"touser\":\"" + openid + "\",");
                    strTem.Append("\"template_id\":\"YOUR_TEMPLATE_ID_DRIVER_EXAM\",");
                    strTem.Append("\"url\":\"\",");
                    strTem.Append("\"topcolor\":\"#FF0000\",");
                    strTem.Append("\"data\":{");
                    strTem.Append("\"first\":{\"value\":\"您的驾驶人体检费用已经支付完成，信息如下：\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword1\":{\"value\":\"" + cardname + "\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword2\":{\"value\":\"" + out_trade_no + "\",\"color\":\"#173177\"},");
                    // The exam message shows a fixed amount text instead of total_fee.
                    strTem.Append("\"keyword3\":{\"value\":\"40元\",\"color\":\"#173177\"},");
                    strTem.Append("\"keyword4\":{\"value\":\"" + DateTime.Now.ToShortDateString() + "\",\"color\":\"#173177\"},");
                    strTem.Append("\"remark\":{\"value\":\"您的体检费用已经到账，请妥善保管该消息，可凭此信息领取体检报告等。 【示例医疗机构】\",\"color\":\"#FF0000\"}}}");
                }

                string req = strTem.ToString();
                // The send result is only logged; it does not change the reply to the payment
                // backend.
                string result = Send(accessToken, req);
                Log.Info(this.GetType().ToString(), "111--- " + result);
            }

            //=======================================================
            //处理完成之后，告诉微信后台处理结果，返回如下xml，完整的描述请见《微信支付接口(C#)_v3》3.2.3章节
            WxPayData success = new WxPayData();
            // Reached for both newly recorded and already recorded orders, so a repeated
            // notification is also acknowledged.
            success.SetValue("return_code", "SUCCESS");
            success.SetValue("return_msg", "OK");
            Log.Info(this.GetType().ToString(), "order query success : " + success.ToXml());
            page.Response.Write(success.ToXml());
            page.Response.End();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlSafe(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal, for example
            // a'b becomes a''b; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// POST 以url为提交地址，发送并发回response，微信服务器回复内容为200代表接收成功，非200则重发
        /// </summary>
        /// <param name="access_token"></param>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string Send(string access_token, string postData)
        {
            // Posts to the WeChat template-message send endpoint with the access token in the
            // query string, and returns the raw response body.
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }

        /// <summary>
        /// POST 以url为提交地址，发送并发回response，微信服务器回复内容为200代表接收成功，非200则重发
        /// </summary>
        /// <param name="url"></param>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string PostUrl(string url, string postData)
        {
            // The body is sent as UTF-8, and ContentLength is set from the byte count before the
            // request stream is written.
            byte[] data = Encoding.UTF8.GetBytes(postData);
            HttpWebRequest _request = WebRequest.Create(url) as HttpWebRequest;
            CookieContainer cookieContainer = new CookieContainer();
            _request.CookieContainer = cookieContainer;
            _request.AllowAutoRedirect = true;
            _request.Method = "POST";
            _request.ContentType = "application/x-www-form-urlencoded";
            _request.ContentLength = data.Length;
            Stream stream = _request.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();
            // HttpWebRequest throws a WebException for error status codes, and nothing here
            // catches it.
            HttpWebResponse _response = _request.GetResponse() as HttpWebResponse;
            Stream _stream = _response.GetResponseStream();
            StreamReader _streamReader = new StreamReader(_stream, Encoding.UTF8);
            // The response is decoded as UTF-8 and returned as-is without parsing.
            string temps = _streamReader.ReadToEnd();
            _response.Close();
            return temps;
        }
        /// <summary>
        /// 查询订单
        /// </summary>
        /// <param name="transaction_id"></param>
        /// <returns></returns>
        private bool QueryOrder(string transaction_id)
        {
            // True exactly when QueryOrderResult finds a successful order.
            return QueryOrderResult(transaction_id) != null;
        }

        /// <summary>
        /// 查询订单，成功时返回查询结果，否则返回null
        /// </summary>
        /// <param name="transaction_id"></param>
        /// <returns></returns>
        private WxPayData QueryOrderResult(string transaction_id)
        {
            WxPayData req = new WxPayData();
            req.SetValue("transaction_id", transaction_id);
            WxPayData res = WxPayApi.OrderQuery(req, 6);
            // Both the communication code and the business result code must be SUCCESS; anything
            // else returns null.
            if(res.GetValue("return_code").ToString() == "SUCCESS" && 
                res.GetValue("result_code").ToString() == "SUCCESS")
            {
                return res;
            }
            else{
                return null;
            }
        }

        /// <summary>
        /// 核对通知中的订单号、金额和附加数据与订单查询结果一致
        /// </summary>
        private static bool SameOrder(WxPayData notifyData, WxPayData orderData)
        {
            // Values are compared as strings through Convert.ToString, so null values compare as
            // empty strings, and the first differing key returns false.
            string[] keys = { "out_trade_no", "total_fee", "attach" };
            foreach (string key in keys)
            {
                if (Convert.ToString(notifyData.GetValue(key)) != Convert.ToString(orderData.GetValue(key)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}

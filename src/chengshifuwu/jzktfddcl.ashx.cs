/*
 * An HTTP handler that refunds a requested amount from a patient card, working through that card's
 * earlier top-up records newest first. For each record it first lowers the prepayment balance in
 * the HIS database (a ledger insert into YY_JZBRYJK plus an update of YY_JZBRYJK's account row in
 * YY_JZBRK), then asks Refund.Run for a WeChat Pay refund. If the refund succeeds it marks the
 * top-up record and inserts a refund record in YY_JZKCZ; if it fails it writes rows that put the
 * HIS balance back. Amounts are worked in cents (×100) and converted back to yuan for SQL. The
 * plain-text reply gathers codes: "1" for each row put back, "2" for an unknown card, then "0"
 * when the refunds sum to the request, "3" when they don't, or "4" alone when no top-ups qualify.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.SessionState;
using System.Data.SqlClient;
using SelraDex.DBUtility;
using SelraDex.Common;
using System.Text.RegularExpressions;
using SelraDex.WeiXinComm;
using System.IO;
using System.Net;
using System.Text;
using Senparc.Weixin.MP;
using LitJson;
using SelraDex.Web.sytaren.jiaofeiguanli.business;

namespace SelraDex.Web.chengshifuwu
{
    /// <summary>
    /// jzktfddcl 的摘要说明
    /// </summary>
    public class jzktfddcl : IHttpHandler
    {

        /// <summary>
        /// Every parameter is required: a missing one makes ToString throw before any work is done.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string total_fee = context.Request.Params["total_fee"].ToString().Trim();
            string jzkye = context.Request.Params["jzkye"].ToString().Trim();
            string cardname = context.Request.Params["cardname"].ToString().Trim();
            string openid = context.Request.Params["openid"].ToString().Trim();
            string cardno = context.Request.Params["cardno"].ToString().Trim();
                     
             // The remaining amount still to refund, in cents. For example, total_fee "150" gives
             // 15000. The loop lowers it at the end of each row.
             decimal TotalJeT = Convert.ToDecimal(total_fee) * 100;
             // ToShortDateString follows the server culture, and that string is put into the SQL
             // date cutoff.
             string currentdate = DateTime.Now.ToShortDateString();           
             // Only records with flag 1 or 7 whose issender is not '0' and that were created by
             // the end of today qualify. issender holds the amount of a record still open for
             // refund, in yuan; it is set to '0' or to a remainder below. Newest records come
             // first.
             string strSqllistT = "SELECT  * FROM YY_JZKCZ WHERE cardno='" + SqlEscape(cardno) + "' and flag in ('1','7') and issender!='0' and CAST(createdate as datetime) <= cast('" + currentdate + " 23:59:59' as datetime) order by id desc";
             DataTable dtlistT = DbHelperSQL.Query(strSqllistT).Tables[0];
             // One timestamp trade number is shared by every refund record this request inserts.
             string tradenoT = System.DateTime.Now.ToString("yyyyMMddHHmmss");
             WeiXinCRMComm wxT = new WeiXinCRMComm();
             string error3 = "";
             // Account id 3's token is used for both the user-name lookup and the template
             // message.
             string accessT3 = wxT.getAccessToken(3, out error3);
             // The name is stored as czxm on each refund record.
             string UserNameT = MyCommFun.GetUserInfo(accessT3, openid);
            if (dtlistT.Rows.Count > 0)
             {              
                int countT = 0;
                decimal zjeT = 0;               
                for (int i = 0; i < dtlistT.Rows.Count; i++)
                {
                    // Once the remaining amount reaches zero or goes below it, the rest of the
                    // rows are passed over.
                    if (TotalJeT > 0)
                    {
                        // The top-up's full amount in cents, sent to Refund.Run as the original
                        // order total.
                        decimal jeT = (Convert.ToDecimal(dtlistT.Rows[i]["totalje"].ToString()) * 100);
                        // The amount of this record still open for refund, in cents.
                        decimal TitleJeT = Convert.ToDecimal(dtlistT.Rows[i]["issender"].ToString()) * 100;
                        decimal othcardjeT = TotalJeT - TitleJeT;                    
                        // If the request covers the whole record, the whole record is refunded;
                        // otherwise only the remaining request is taken from it. For example, with
                        // 15000 requested and records of 10000 and 8000: the first is fully
                        // refunded leaving 5000, and the second is refunded 5000, keeping 3000
                        // open.
                        if (othcardjeT >= 0)
                        {
                            string brxxsqlT = "select * from SF_BRXXK   where cardno = '" + SqlEscape(cardno) + "'";
                            // The card is looked up in the HIS patient table to get its patid.
                            DataTable brxxdtT = DbHelperSQL.QueryHIS(brxxsqlT, 3, "HIS").Tables[0];

                            if (brxxdtT.Rows.Count > 0)
                            {
                                // patid is put into the SQL as read; only the account row with
                                // jlzt = 0 is taken.
                                string brxjjlsqlT = " select  xh,yjye from YY_JZBRK(nolock) where patid= " + brxxdtT.Rows[0]["patid"].ToString() + " and jlzt = 0 ";
                                DataTable brxjjldtT = DbHelperSQL.QueryHIS(brxjjlsqlT, 3, "HIS").Tables[0];
                                // The HIS balance minus the refund, in yuan. With no account row
                                // it equals minus the refund, so the check below fails for any
                                // positive amount.
                                decimal ysjehist = (brxjjldtT.Rows.Count > 0 ? Convert.ToDecimal(brxjjldtT.Rows[0]["yjye"].ToString()) : 0) - ((Convert.ToDecimal(TitleJeT) / 100));
                                if (ysjehist >= 0)
                                {
                                    if (brxjjldtT.Rows.Count > 0)
                                    {
                                        // The balance is taken off in HIS before any money moves:
                                        // a ledger row records the refund amount and the resulting
                                        // balance ysjehist.
                                        string fphsqlhis = "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  " + "\r\n" +
                                                  @"   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  " + "\r\n" +
                                                  @"  values(0,0,'" + brxjjldtT.Rows[0]["xh"].ToString() + "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,0," + TitleJeT / 100 + "," + ysjehist + ",'1','',0,'1',null,0,'微信支付退费','4',0) ";

                                        // Each later step runs only if the previous write changed
                                        // at least one row.
                                        if (DbHelperSQL.ExecuteSqlHIS(fphsqlhis, 3) > 0)
                                        {
                                            // The amount is taken off both yjlj and yjye, in yuan.
                                            string jzbrksqlhis = "update YY_JZBRK set yjlj=yjlj-" + TitleJeT / 100 + ",yjye=yjye-" + TitleJeT / 100 + "" +
                                                                 @"   where xh =  '" + brxjjldtT.Rows[0]["xh"].ToString() + @"' ";
                                            if (DbHelperSQL.ExecuteSqlHIS(jzbrksqlhis, 3) > 0)
                                            {
                                                // Any exception from here on is caught and ignored,
                                                // leaving the HIS deduction in place and writing no
                                                // code for the row.
                                                try
                                                {
                                                    string strremarkDM = "";
                                                    // The order number for Refund.Run is what remains of
                                                    // the remark once one of two known prefixes is
                                                    // removed.
                                                    if (dtlistT.Rows[i]["remark"].ToString().Contains("刷卡支付"))
                                                    {
                                                        strremarkDM = dtlistT.Rows[i]["remark"].ToString().Replace("刷卡支付就诊卡充值，财付通订单号：", "").Trim();
                                                    }
                                                    else
                                                    {
                                                        strremarkDM = dtlistT.Rows[i]["remark"].ToString().Replace("就诊卡充值，财付通订单号：", "").Trim();
                                                    }
                                                   string strtradenoM = dtlistT.Rows[i]["tradeno"].ToString();
                                                    String strJsonReturn = "";
                                                    try
                                                    {
                                                        // Passes the order number, the trade number, the
                                                        // full top-up in cents and the refund amount in
                                                        // cents.
                                                        strJsonReturn = Refund.Run(strremarkDM, strtradenoM, jeT.ToString(), TitleJeT.ToString());//退费
                                                    }
                                                    catch (Exception) { }//退费请求出错按未退处理，下面回滚余额
                                                   string return_code = "";
                                                   string result_code = "";
                                                    string return_msg = "";
                                                    string refund_id = "";
                                                    // The reply is split on "<br>" in any case, and each
                                                    // piece is matched by containment, so
                                                    // "return_code=SUCCESS" gives "SUCCESS".
                                                    string[] strArry = System.Text.RegularExpressions.Regex.Split(strJsonReturn.ToString(), "<br>", RegexOptions.IgnoreCase);
                                                    foreach (string strret in strArry)
                                                    {
                                                        if (strret.Contains("return_code"))
                                                        {
                                                            return_code = strret.Replace("return_code=", "");                                                           
                                                        }
                                                        if (strret.Contains("result_code"))
                                                        {                                                          
                                                            result_code = strret.Replace("result_code=", "");
                                                        }
                                                        if (strret.Contains("return_msg"))
                                                        {                                                            
                                                            return_msg = strret.Replace("return_msg=", "");
                                                        }
                                                        if (strret.Contains("refund_id"))
                                                        {
                                                            refund_id = strret.Replace("refund_id=", "");                                                          
                                                        }
                                                    }
                                                    // All three values must match exactly. An empty or
                                                    // partial reply counts as a failed refund and goes
                                                    // to the rollback branch.
                                                    if (return_code == "SUCCESS" && result_code == "SUCCESS" && return_msg == "OK")
                                                    {
                                                        // A full refund sets issender to '0', which leaves
                                                        // this top-up out of the query above from then on.
                                                        string strreturnsqlM = "update YY_JZKCZ set issender='0' where tradeno='" + SqlEscape(strtradenoM) + "'";
                                                        if (DbHelperSQL.ExecuteSql(strreturnsqlM) > 0)
                                                        {
                                                            // Flag '3' marks a refund record. totalje stores the
                                                            // whole requested total_fee, while issender stores
                                                            // only this row's refunded yuan.
                                                            string strsqlM = "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('" + tradenoT + "','" + SqlEscape(cardno) + "','" + SqlEscape(cardname) + "','" + SqlEscape(total_fee) + "','3','就诊卡退费，财付通订单号：" + SqlEscape(strtradenoM) + "，退款单号：" + SqlEscape(refund_id) + "','" + DateTime.Now.ToString() + "','" + (TitleJeT / 100) + "','" + SqlEscape(openid) + "','" + SqlEscape(UserNameT) + "')";
                                                            if (DbHelperSQL.ExecuteSql(strsqlM) > 0)
                                                            {
                                                                countT = countT + 1;
                                                                // A row counts toward the total only when both
                                                                // YY_JZKCZ writes succeed. zjeT stays in cents.
                                                                zjeT = zjeT + TitleJeT;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {                                                      
                                                        // Puts the balance back to what it was before the
                                                        // deduction: balance 200 minus refund 100 gives
                                                        // ysjehist 100, and yeM becomes 200.
                                                        decimal yeM = ysjehist + (Convert.ToDecimal(TitleJeT) / 100);
                                                        // A compensating ledger row with the amount in the
                                                        // other amount column and a rollback memo.
                                                        string fphhuisql = "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  " + "\r\n" +
                                                         @"   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  " + "\r\n" +
                                                         @"  values(0,0,'" + brxjjldtT.Rows[0]["xh"].ToString() + "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ," + TitleJeT / 100 + ",0," + yeM + ",'1','',0,'0',null,0,'微信退费回滚','4',0) ";
                                                        if (DbHelperSQL.ExecuteSqlHIS(fphhuisql, 3) > 0)
                                                        {
                                                            // Adds the same amount back to yjlj and yjye.
                                                            string jzbrkhuisql = "update YY_JZBRK set yjlj=yjlj+" + TitleJeT / 100 + ",yjye=yjye+" + TitleJeT / 100 + "" +
                                          @"   where xh =  '" + brxjjldtT.Rows[0]["xh"].ToString() + @"' ";
                                                            if (DbHelperSQL.ExecuteSqlHIS(jzbrkhuisql, 3) > 0)
                                                            {
                                                                // "1" is written once for each row whose deduction
                                                                // was put back.
                                                                context.Response.Write("1");
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception ex) { }

                                            }//回写病人余额
                                        }//写充值记录

                                    }

                                }
                            }
                            else
                            {
                                context.Response.Write("2");
                            }
                        }
                        else
                        {                          
                            // The partial branch repeats the full-refund steps with the remaining
                            // request TotalJeT in place of the record's open amount.
                            string brxxsqlT = "select * from SF_BRXXK   where cardno = '" + SqlEscape(cardno) + "'";
                            DataTable brxxdtT = DbHelperSQL.QueryHIS(brxxsqlT, 3, "HIS").Tables[0];

                            if (brxxdtT.Rows.Count > 0)
                            {
                                string brxjjlsqlT = " select  xh,yjye from YY_JZBRK(nolock) where patid= " + brxxdtT.Rows[0]["patid"].ToString() + " and jlzt = 0 ";
                                DataTable brxjjldtT = DbHelperSQL.QueryHIS(brxjjlsqlT, 3, "HIS").Tables[0];
                                // Balance minus the remaining request, in yuan.
                                decimal ysjehist = (brxjjldtT.Rows.Count > 0 ? Convert.ToDecimal(brxjjldtT.Rows[0]["yjye"].ToString()) : 0) - ((Convert.ToDecimal(TotalJeT) / 100));
                                if (ysjehist >= 0)
                                {
                                    if (brxjjldtT.Rows.Count > 0)
                                    {
                                        string fphsqlhis = "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  " + "\r\n" +
                                                  @"   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  " + "\r\n" +
                                                  @"  values(0,0,'" + brxjjldtT.Rows[0]["xh"].ToString() + "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,0," + TotalJeT / 100 + "," + ysjehist + ",'1','',0,'1',null,0,'微信支付退费','4',0) ";

                                        if (DbHelperSQL.ExecuteSqlHIS(fphsqlhis, 3) > 0)
                                        {
                                            string jzbrksqlhis = "update YY_JZBRK set yjlj=yjlj-" + TotalJeT / 100 + ",yjye=yjye-" + TotalJeT / 100 + "" +
                                                                 @"   where xh =  '" + brxjjldtT.Rows[0]["xh"].ToString() + @"' ";
                                            if (DbHelperSQL.ExecuteSqlHIS(jzbrksqlhis, 3) > 0)
                                            {
                                                try
                                                {
                                                    string strremarkDM = "";
                                                    if (dtlistT.Rows[i]["remark"].ToString().Contains("刷卡支付"))
                                                    {
                                                        strremarkDM = dtlistT.Rows[i]["remark"].ToString().Replace("刷卡支付就诊卡充值，财付通订单号：", "").Trim();
                                                    }
                                                    else
                                                    {
                                                        strremarkDM = dtlistT.Rows[i]["remark"].ToString().Replace("就诊卡充值，财付通订单号：", "").Trim();
                                                    }
                                                   string strtradenoM = dtlistT.Rows[i]["tradeno"].ToString();
                                                    String strJsonReturn = "";
                                                    try
                                                    {
                                                        // Refunds only TotalJeT cents of the original
                                                        // top-up.
                                                        strJsonReturn = Refund.Run(strremarkDM, strtradenoM, jeT.ToString(), TotalJeT.ToString());//退费
                                                    }
                                                    catch (Exception) { }//退费请求出错按未退处理，下面回滚余额
                                                    string return_code = "";
                                                    string result_code = "";
                                                    string return_msg = "";
                                                    string refund_id = "";
                                                    string[] strArry = System.Text.RegularExpressions.Regex.Split(strJsonReturn.ToString(), "<br>", RegexOptions.IgnoreCase);
                                                    foreach (string strret in strArry)
                                                    {
                                                        if (strret.Contains("return_code"))
                                                        {
                                                            return_code = strret.Replace("return_code=", "");
                                                        }
                                                        if (strret.Contains("result_code"))
                                                        {
                                                            result_code = strret.Replace("result_code=", "");
                                                        }
                                                        if (strret.Contains("return_msg"))
                                                        {
                                                            return_msg = strret.Replace("return_msg=", "");
                                                        }
                                                        if (strret.Contains("refund_id"))
                                                        {
                                                            refund_id = strret.Replace("refund_id=", "");
                                                        }
                                                    }
                                                    if (return_code == "SUCCESS" && result_code == "SUCCESS" && return_msg == "OK")
                                                    {
                                                        // The record keeps its leftover open amount: 8000
                                                        // open and 5000 refunded leaves issender 30, so it
                                                        // stays refundable.
                                                        string strreturnsqlM = "update YY_JZKCZ set issender='" + ((TitleJeT - TotalJeT) / 100) + "' where tradeno='" + SqlEscape(strtradenoM) + "'";
                                                        if (DbHelperSQL.ExecuteSql(strreturnsqlM) > 0)
                                                        {
                                                            string strsqlM = "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('" + tradenoT + "','" + SqlEscape(cardno) + "','" + SqlEscape(cardname) + "','" + SqlEscape(total_fee) + "','3','就诊卡退费，财付通订单号：" + SqlEscape(strtradenoM) + "，退款单号：" + SqlEscape(refund_id) + "','" + DateTime.Now.ToString() + "','" + (TotalJeT / 100) + "','" + SqlEscape(openid) + "','" + SqlEscape(UserNameT) + "')";
                                                            if (DbHelperSQL.ExecuteSql(strsqlM) > 0)
                                                            {
                                                                countT = countT + 1;
                                                                // In this branch the whole remaining request counts
                                                                // as refunded.
                                                                zjeT = zjeT + TotalJeT;                                                               
                                                            }
                                                        }
                                                    }
                                                    else {
                                                        // Puts back the balance as in the full-refund
                                                        // branch, using TotalJeT.
                                                        decimal yeM = ysjehist + (Convert.ToDecimal(TotalJeT) / 100);
                                                        string fphhuisql = "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  " + "\r\n" +
                                                         @"   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  " + "\r\n" +
                                                         @"  values(0,0,'" + brxjjldtT.Rows[0]["xh"].ToString() + "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ," + TotalJeT / 100 + ",0," + yeM + ",'1','',0,'0',null,0,'微信退费回滚','4',0) ";
                                                        if (DbHelperSQL.ExecuteSqlHIS(fphhuisql, 3) > 0)
                                                        {
                                                            string jzbrkhuisql = "update YY_JZBRK set yjlj=yjlj+" + TotalJeT / 100 + ",yjye=yjye+" + TotalJeT / 100 + "" +
                                          @"   where xh =  '" + brxjjldtT.Rows[0]["xh"].ToString() + @"' ";
                                                            if (DbHelperSQL.ExecuteSqlHIS(jzbrkhuisql, 3) > 0)
                                                            {
                                                                context.Response.Write("1");
                                                            }
                                                        }

                                                    }
                                                }
                                                catch (Exception ex) { }

                                            }//回写病人余额
                                        }//写充值记录

                                    }

                                }
                            }
                            else
                            {
                                context.Response.Write("2");
                            }
                        }
                        TotalJeT = TotalJeT - Convert.ToDecimal(dtlistT.Rows[i]["issender"].ToString()) * 100;
                    }
                }

                // The notice is sent only when the amounts counted as refunded equal the request
                // exactly. Any skipped, failed or rolled-back row leads to "3".
                if ((zjeT) == Convert.ToDecimal(total_fee) * 100)
                {
                    //增加发送消息功能
                    System.Text.StringBuilder sblistmassT = new System.Text.StringBuilder();

                    sblistmassT.Append("{\"touser\":\"" + openid + "\",");
                    sblistmassT.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                    sblistmassT.Append("\"url\":\"\",");
                    sblistmassT.Append("\"topcolor\":\"#FF0000\",");
                    sblistmassT.Append("\"data\":{");
                    // "\\n" puts a JSON newline escape between the greeting and the card number.
                    // cardname and cardno are inserted without escaping.
                    sblistmassT.Append("\"first\":{\"value\":\"" + "您好，" + cardname + "您已退费成功。" + "\\n" + "就诊卡号：" + cardno + "\",\"color\":\"#173177\"},");
                    sblistmassT.Append("\"keyword1\":{\"value\":\"" + tradenoT + "\",\"color\":\"#173177\"},");
                    // Shows the refunded total in yuan.
                    sblistmassT.Append("\"keyword2\":{\"value\":\"" + (zjeT / 100) + "元\",\"color\":\"#173177\"},");
                    sblistmassT.Append("\"keyword3\":{\"value\":\"" + System.DateTime.Now.ToString() + "\",\"color\":\"#173177\"},");                   
                    sblistmassT.Append("\"keyword4\":{\"value\":" + "\"1-3个工作日内，具体时间以银行通知为准。\"" + ",\"color\":\"#173177\"},");
                    // countT is the number of refund records written, one for each top-up
                    // refunded.
                    sblistmassT.Append("\"remark\":{\"value\":\"" + "本次退费按照您的微信支付订单共拆分为" + countT + "个退费订单,每笔款项将自动退回您的付款账户，请留意账户变化。【示例诊疗机构】" + "\"" + ",\"color\":\"#DC143C\"}}}");

                    string formListMassT = sblistmassT.ToString();

                   // The template API reply is not checked; "0" is written anyway.
                   string responseStringT = Send(accessT3, formListMassT);

                   context.Response.Write("0");
                }
                else
                {
                    context.Response.Write("3");
                }
            }
            else
            {
                context.Response.Write("4");
            }


        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; null passes
        /// through.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 发送模板消息
        /// </summary>
        /// <param name="access_token"></param>
        /// <param name="postData"></param>
        public static string Send(string access_token, string postData)
        {

            // The access token goes in the query string; postData is the template JSON body.
            return PostUrl(
                string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token),
                postData);
        }
        /// <summary>
        /// Posts postData as UTF-8 and returns the whole response body read as UTF-8.
        /// </summary>
        public static string PostUrl(string url, string postData)
        {
            byte[] data = Encoding.UTF8.GetBytes(postData);
            //创建HttpWebRequest对象
            HttpWebRequest req = WebRequest.Create(new Uri(url)) as
            HttpWebRequest;
            //创建CookieContainer容器
            CookieContainer container = new CookieContainer();
            //关联容器
            req.CookieContainer = container;
            // Each call gets a new cookie container, so no cookies carry over between posts.
            req.AllowAutoRedirect = true;
            //设置HttpWebRequest的基本信息
            req.Method = "POST";
            // The header says form-urlencoded even though the body sent here is JSON.
            req.ContentType = "application/x-www-form-urlencoded";
            // ContentLength must be set before GetRequestStream, and it counts bytes, not
            // characters.
            req.ContentLength = data.Length;
            //填充POST数据
            Stream stream = req.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();
            //发送POST数据请求服务器
            HttpWebResponse response = req.GetResponse() as HttpWebResponse;
            //获取服务器返回信息
            Stream s = response.GetResponseStream();
            // A non-success HTTP status makes GetResponse throw a WebException instead of
            // returning here.
            StreamReader sr = new StreamReader(s, Encoding.UTF8);
            string content = sr.ReadToEnd();
            response.Close();
            return content;
        }
        public bool IsReusable
        {
            get
            {
                // A new instance serves each request; the handler keeps no per-request fields.
                return false;
            }
        }
    }
}

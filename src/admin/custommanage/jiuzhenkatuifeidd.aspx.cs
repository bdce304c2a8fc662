/*
 * Refunds money on a card through an admin page: it reverses earlier WeChat Pay top-ups recorded
 * in YY_JZKCZ for the card and deducts the same amount from the card's account in the HIS
 * database. Page_Load checks permission and, on first load, fills the labels through GetOrderInfo
 * from the cardno and tuifejine query strings. btnSubmit_Click walks the card's top-ups newest
 * first, and for each one deducts the HIS balance, calls Refund.Run, then records the result or
 * writes compensating HIS rows if the refund fails. When the refunded total matches the requested
 * amount, each linked WeChat follower gets a template message through Send and PostUrl.
 */
namespace SelraDex.Web.admin.custommanage
{
    using SelraDex.Common;
    using SelraDex.DBUtility;
    using SelraDex.Model;
    using SelraDex.Web.sytaren.jiaofeiguanli.business;
    using SelraDex.Web.UI;
    using SelraDex.WeiXinComm;
    using System;
    using System.Data;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class jiuzhenkatuifeidd : ManagePage
    {
        protected HtmlForm form1;
        protected Button btnSubmit;
        protected HtmlGenericControl div_gongju;
        protected HiddenField hidTFDH;
        protected Label txtCURYUE;
        protected Label txtHZXM;
        protected Label txtLXDH;
        protected Label txtTFJE;
        protected Label txtWXKT;
        protected Label txtZYH;
        /// <summary>
        /// Set at the start of btnSubmit_Click. Its user_name and real_name go into every refund
        /// ledger row, with null replaced by an empty string.
        /// </summary>
        protected SelraDex.Model.manager admin_info;

        /// <summary>
        /// Consumes the requested amount (txtTFJE) across top-up rows, always in units of 1/100 of
        /// the entered value. Example: a request of 150 against rows with issender 100 and 80
        /// refunds 100 in full from the first row, then 50 from the second. That row keeps 30 as
        /// its issender. The page reports success only if the refunded total equals the request
        /// exactly.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            SelraDex.Model.wx_userweixin weixin = base.GetWeiXinCode();
            this.admin_info = base.GetAdminInfo();
            // Kept as raw text. It is written into each ledger row's totalje and compared again at
            // the end.
            string refundText = this.txtTFJE.Text.Trim();
            // An empty or non-numeric amount throws here, before any query runs.
            decimal leftFen = Convert.ToDecimal(this.txtTFJE.Text.Trim()) * 100M;
            string today = DateTime.Now.ToShortDateString();
            // Takes the card's rows with flag 1 or 7, a nonzero issender, and a createdate no
            // later than the end of today. Ordering by id descending refunds the most recent
            // top-ups first. Rows already fully refunded have issender '0' and so drop out of
            // later submissions.
            string commandText = "SELECT  * FROM YY_JZKCZ WHERE cardno='" + this.txtZYH.Text.Trim().Replace("'", "''") + "' and flag in ('1','7') and issender!='0' and CAST(createdate as datetime) <= cast('" + today + " 23:59:59' as datetime) order by id desc";
            DataTable topUps = DbHelperSQL.Query(commandText).Tables[0];
            // One timestamp number is shared by every ledger row this submission writes, so all
            // partial refunds of one request carry the same tradeno.
            string refundTradeNo = DateTime.Now.ToString("yyyyMMddHHmmss");
            if (topUps.Rows.Count <= 0)
            {
                this.JscriptMsg("没有微信充值记录!", "jiuzhenkatuifeilist.aspx", "Error");
            }
            else
            {
                int refundCount = 0;
                decimal refundedFen = 0M;
                // Keeps looping after leftFen runs out. The leftFen > 0 check then skips the
                // remaining rows.
                for (int i = 0; i < topUps.Rows.Count; i++)
                {
                    if (leftFen > 0M)
                    {
                        // The row's original paid total. The payment gateway needs it alongside
                        // the amount being refunded.
                        decimal paidFen = Convert.ToDecimal(topUps.Rows[i]["totalje"].ToString()) * 100M;
                        decimal refundableFen = Convert.ToDecimal(topUps.Rows[i]["issender"].ToString()) * 100M;
                        // A value of zero or more means the row's whole issender amount fits in
                        // what is still owed, so the row is refunded in full. Otherwise the else
                        // branch refunds only leftFen from it.
                        decimal remainderFen = leftFen - refundableFen;
                        if (remainderFen >= 0M)
                        {
                            // The patient is looked up again for each row processed. A missing
                            // card aborts the whole submission with an error message, and refunds
                            // already finished stay in place.
                            string patientSql = "select * from SF_BRXXK(nolock)   where cardno = '" + this.txtZYH.Text.Trim().Replace("'", "''") + "'";
                            DataTable patient = DbHelperSQL.QueryHIS(patientSql, weixin.id, "HIS").Tables[0];
                            if (patient.Rows.Count <= 0)
                            {
                                this.JscriptMsg("就诊卡信息已经不存在无法进行退款，请到门诊收款处咨询!", "jiuzhenkatuifeilist.aspx", "Error");
                                return;
                            }
                            // Only the first account row with jlzt = 0 is used. Its xh identifies
                            // the account in every following insert and update.
                            string cardAccountSql = " select  xh,yjye from YY_JZBRK(nolock) where patid= " + patient.Rows[0]["patid"].ToString() + " and jlzt = 0 ";
                            DataTable cardAccount = DbHelperSQL.QueryHIS(cardAccountSql, weixin.id, "HIS").Tables[0];
                            decimal balanceAfter = 0M;
                            if (cardAccount.Rows.Count > 0)
                            {
                                // yjye is in whole units, so the amount is divided back by 100.
                                // Example: yjye 120 and refundableFen 10000 give balanceAfter 20.
                                balanceAfter = Convert.ToDecimal(cardAccount.Rows[0]["yjye"].ToString()) - (Convert.ToDecimal(refundableFen) / 100M);
                            }
                            // If no account row was found, balanceAfter stays 0 and passes this
                            // check, but the row-count test below then skips all work for this
                            // top-up. A balance that would go negative skips the row silently.
                            if (balanceAfter >= 0M)
                            {
                                if (cardAccount.Rows.Count > 0)
                                {
                                    // Records the deduction as a new YY_JZBRYJK row against
                                    // account xh. It uses a fixed operator code and label, and a
                                    // timestamp built by SQL Server from getdate(). It puts 0 in
                                    // jje, the amount in dje, and the new balance in yje.
                                    object[] sqlParts = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", cardAccount.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,0,", refundableFen / 100M, ",", balanceAfter, ",'1','',0,'1',null,0,'微信支付退费','4',0) " };
                                    string depositSql = string.Concat(sqlParts);
                                    if (DbHelperSQL.ExecuteSqlHIS(depositSql, weixin.id) > 0)
                                    {
                                        // Runs only if the deduction row was inserted. It lowers
                                        // both yjlj and yjye by the same amount, so the balance is
                                        // reduced before any money moves through the gateway.
                                        sqlParts = new object[] { "update YY_JZBRK set yjlj=yjlj-", refundableFen / 100M, ",yjye=yjye-", refundableFen / 100M, "   where xh =  '", cardAccount.Rows[0]["xh"].ToString(), "' " };
                                        string accountSql = string.Concat(sqlParts);
                                        if (DbHelperSQL.ExecuteSqlHIS(accountSql, weixin.id) > 0)
                                        {
                                            // Becomes true as soon as the gateway reports success.
                                            // The catch block reads it so that an exception in the
                                            // later bookkeeping does not give back a balance whose
                                            // money has already left.
                                            bool refunded = false;
                                            try
                                            {
                                                string out_refund_no = "";
                                                // The refund number comes from the remark text, with
                                                // one of two known top-up prefixes stripped. Remarks
                                                // for card-swipe payments carry a longer prefix than
                                                // ordinary ones.
                                                if (topUps.Rows[i]["remark"].ToString().Contains("刷卡支付"))
                                                {
                                                    out_refund_no = topUps.Rows[i]["remark"].ToString().Replace("刷卡支付就诊卡充值，财付通订单号：", "").Trim();
                                                }
                                                else
                                                {
                                                    out_refund_no = topUps.Rows[i]["remark"].ToString().Replace("就诊卡充值，财付通订单号：", "").Trim();
                                                }
                                                string transaction_id = topUps.Rows[i]["tradeno"].ToString();
                                                // Both amounts are passed in units of 1/100, as
                                                // strings. The first is the original payment total
                                                // and the second is what to return from it.
                                                string refundReply = Refund.Run(out_refund_no, transaction_id, paidFen.ToString(), refundableFen.ToString());
                                                string returnCode = "";
                                                string resultCode = "";
                                                string returnMsg = "";
                                                string refundId = "";
                                                // The reply is read as fields separated by <br>,
                                                // each in key=value form. A field is matched by
                                                // Contains, so any field holding a key name
                                                // overwrites that variable. Keys missing from the
                                                // reply stay empty strings.
                                                foreach (string field in Regex.Split(refundReply.ToString(), "<br>", RegexOptions.IgnoreCase))
                                                {
                                                    if (field.Contains("return_code"))
                                                    {
                                                        returnCode = field.Replace("return_code=", "");
                                                    }
                                                    if (field.Contains("result_code"))
                                                    {
                                                        resultCode = field.Replace("result_code=", "");
                                                    }
                                                    if (field.Contains("return_msg"))
                                                    {
                                                        returnMsg = field.Replace("return_msg=", "");
                                                    }
                                                    if (field.Contains("refund_id"))
                                                    {
                                                        refundId = field.Replace("refund_id=", "");
                                                    }
                                                }
                                                // Only this exact combination counts as success. Any
                                                // other reply, including an empty one, takes the
                                                // compensation branch.
                                                if (((returnCode == "SUCCESS") && (resultCode == "SUCCESS")) && (returnMsg == "OK"))
                                                {
                                                    refunded = true;
                                                    // Sets the row to '0' so it is treated as fully
                                                    // refunded and is left out of later selections. The
                                                    // ledger row and counters are updated only if this
                                                    // update touched a row.
                                                    if (DbHelperSQL.ExecuteSql("update YY_JZKCZ set issender='0' where tradeno='" + transaction_id + "'") > 0)
                                                    {
                                                        // Adds a flag 9 ledger row. It holds the transaction
                                                        // id, the gateway refund_id, this row's refunded
                                                        // amount in issender, the full requested text in
                                                        // totalje, and the operator's names.
                                                        string[] ledgerParts = new string[] { "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('", refundTradeNo, "','", this.txtZYH.Text.Trim().Replace("'", "''"), "','", this.txtHZXM.Text.Trim().Replace("'", "''"), "','", refundText.Replace("'", "''"), "','9','就诊卡退费，财付通订单号：", transaction_id.Replace("'", "''"), "，退款单号：", refundId.Replace("'", "''"), "','", DateTime.Now.ToString(), "','", (refundableFen / 100M).ToString(), "','", (this.admin_info.user_name ?? "").Replace("'", "''"), "','", (this.admin_info.real_name ?? "").Replace("'", "''"), "')" };
                                                        string ledgerSql = string.Concat(ledgerParts);
                                                        if (DbHelperSQL.ExecuteSql(ledgerSql) > 0)
                                                        {
                                                            // refundCount feeds the message's split count, and
                                                            // refundedFen is what the final equality check
                                                            // compares.
                                                            refundCount++;
                                                            refundedFen += refundableFen;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // balanceAfter plus the amount gives back the
                                                    // balance read before the deduction. Example: 20 +
                                                    // 100 = 120.
                                                    decimal balanceRestored = balanceAfter + (Convert.ToDecimal(refundableFen) / 100M);
                                                    // Compensating row that mirrors the deduction: the
                                                    // amount moves to jje, dje is 0, and yje holds the
                                                    // restored balance.
                                                    sqlParts = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", cardAccount.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,", refundableFen / 100M, ",0,", balanceRestored, ",'1','',0,'0',null,0,'微信退费回滚','4',0) " };
                                                    string rollbackDepositSql = string.Concat(sqlParts);
                                                    if (DbHelperSQL.ExecuteSqlHIS(rollbackDepositSql, weixin.id) > 0)
                                                    {
                                                        // Adds the amount back to yjlj and yjye. The method
                                                        // stops with a failure message only when both
                                                        // compensation statements affected a row. Otherwise
                                                        // the loop moves on to the next top-up.
                                                        sqlParts = new object[] { "update YY_JZBRK set yjlj=yjlj+", refundableFen / 100M, ",yjye=yjye+", refundableFen / 100M, "   where xh =  '", cardAccount.Rows[0]["xh"].ToString(), "' " };
                                                        accountSql = string.Concat(sqlParts);
                                                        if (DbHelperSQL.ExecuteSqlHIS(accountSql, weixin.id) > 0)
                                                        {
                                                            this.JscriptMsg("退款失败，请返回重试!", "jiuzhenkatuifeilist.aspx", "Error");
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                // Reached when Refund.Run, reply parsing or the
                                                // bookkeeping throws. It builds the same
                                                // compensation as the failure branch.
                                                decimal balanceRestored = balanceAfter + (Convert.ToDecimal(refundableFen) / 100M);
                                                sqlParts = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", cardAccount.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,", refundableFen / 100M, ",0,", balanceRestored, ",'1','',0,'0',null,0,'微信退费回滚','4',0) " };
                                                string rollbackDepositSql = string.Concat(sqlParts);
                                                // The refunded check comes first, so nothing is
                                                // restored when the gateway had already confirmed
                                                // the refund and only the local bookkeeping threw.
                                                if (!refunded && DbHelperSQL.ExecuteSqlHIS(rollbackDepositSql, weixin.id) > 0)
                                                {
                                                    sqlParts = new object[] { "update YY_JZBRK set yjlj=yjlj+", refundableFen / 100M, ",yjye=yjye+", refundableFen / 100M, "   where xh =  '", cardAccount.Rows[0]["xh"].ToString(), "' " };
                                                    accountSql = string.Concat(sqlParts);
                                                    if (DbHelperSQL.ExecuteSqlHIS(accountSql, weixin.id) > 0)
                                                    {
                                                        this.JscriptMsg("退款失败，请返回重试!", "jiuzhenkatuifeilist.aspx", "Error");
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Partial-refund branch: this top-up holds more than is still owed, so
                            // only leftFen is taken from it. The patient and account lookups match
                            // the full-refund branch.
                            string patientSql = "select * from SF_BRXXK(nolock)   where cardno = '" + this.txtZYH.Text.Trim().Replace("'", "''") + "'";
                            DataTable patient = DbHelperSQL.QueryHIS(patientSql, weixin.id, "HIS").Tables[0];
                            if (patient.Rows.Count <= 0)
                            {
                                this.JscriptMsg("就诊卡信息已经不存在无法进行退款，请到门诊收款处咨询!", "jiuzhenkatuifeilist.aspx", "Error");
                                return;
                            }
                            string cardAccountSql = " select  xh,yjye from YY_JZBRK(nolock) where patid= " + patient.Rows[0]["patid"].ToString() + " and jlzt = 0 ";
                            DataTable cardAccount = DbHelperSQL.QueryHIS(cardAccountSql, weixin.id, "HIS").Tables[0];
                            decimal balanceAfter = 0M;
                            if (cardAccount.Rows.Count > 0)
                            {
                                // The deduction uses what is still owed, not the row's full
                                // issender.
                                balanceAfter = Convert.ToDecimal(cardAccount.Rows[0]["yjye"].ToString()) - (Convert.ToDecimal(leftFen) / 100M);
                            }
                            if (balanceAfter >= 0M)
                            {
                                if (cardAccount.Rows.Count > 0)
                                {
                                    object[] sqlParts = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", cardAccount.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,0,", leftFen / 100M, ",", balanceAfter, ",'1','',0,'1',null,0,'微信支付退费','4',0) " };
                                    string depositSql = string.Concat(sqlParts);
                                    // The same deduct-then-refund order as the full branch, with
                                    // leftFen as the amount.
                                    if (DbHelperSQL.ExecuteSqlHIS(depositSql, weixin.id) > 0)
                                    {
                                        sqlParts = new object[] { "update YY_JZBRK set yjlj=yjlj-", leftFen / 100M, ",yjye=yjye-", leftFen / 100M, "   where xh =  '", cardAccount.Rows[0]["xh"].ToString(), "' " };
                                        string accountSql = string.Concat(sqlParts);
                                        if (DbHelperSQL.ExecuteSqlHIS(accountSql, weixin.id) > 0)
                                        {
                                            bool refunded = false;
                                            try
                                            {
                                                string outRefundNo = "";
                                                if (topUps.Rows[i]["remark"].ToString().Contains("刷卡支付"))
                                                {
                                                    outRefundNo = topUps.Rows[i]["remark"].ToString().Replace("刷卡支付就诊卡充值，财付通订单号：", "").Trim();
                                                }
                                                else
                                                {
                                                    outRefundNo = topUps.Rows[i]["remark"].ToString().Replace("就诊卡充值，财付通订单号：", "").Trim();
                                                }
                                                string transactionId = topUps.Rows[i]["tradeno"].ToString();
                                                // The original paid total is still passed as the
                                                // first amount, and only leftFen is asked back.
                                                string refundReply = Refund.Run(outRefundNo, transactionId, paidFen.ToString(), leftFen.ToString());
                                                string returnCode = "";
                                                string resultCode = "";
                                                string returnMsg = "";
                                                string refundId = "";
                                                foreach (string field in Regex.Split(refundReply.ToString(), "<br>", RegexOptions.IgnoreCase))
                                                {
                                                    if (field.Contains("return_code"))
                                                    {
                                                        returnCode = field.Replace("return_code=", "");
                                                    }
                                                    if (field.Contains("result_code"))
                                                    {
                                                        resultCode = field.Replace("result_code=", "");
                                                    }
                                                    if (field.Contains("return_msg"))
                                                    {
                                                        returnMsg = field.Replace("return_msg=", "");
                                                    }
                                                    if (field.Contains("refund_id"))
                                                    {
                                                        refundId = field.Replace("refund_id=", "");
                                                    }
                                                }
                                                if (((returnCode == "SUCCESS") && (resultCode == "SUCCESS")) && (returnMsg == "OK"))
                                                {
                                                    refunded = true;
                                                    // Instead of being zeroed, the row keeps its
                                                    // unrefunded remainder. Example: issender 80 and
                                                    // leftFen 5000 give (8000 - 5000) / 100 = 30. The
                                                    // row therefore stays selectable for a later
                                                    // request.
                                                    if (DbHelperSQL.ExecuteSql("update YY_JZKCZ set issender='" + ((refundableFen - leftFen) / 100M).ToString() + "' where tradeno='" + transactionId + "'") > 0)
                                                    {
                                                        string[] ledgerParts = new string[] { "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('", refundTradeNo, "','", this.txtZYH.Text.Trim().Replace("'", "''"), "','", this.txtHZXM.Text.Trim().Replace("'", "''"), "','", refundText.Replace("'", "''"), "','9','就诊卡退费，财付通订单号：", transactionId.Replace("'", "''"), "，退款单号：", refundId.Replace("'", "''"), "','", DateTime.Now.ToString(), "','", (leftFen / 100M).ToString(), "','", (this.admin_info.user_name ?? "").Replace("'", "''"), "','", (this.admin_info.real_name ?? "").Replace("'", "''"), "')" };
                                                        string ledgerSql = string.Concat(ledgerParts);
                                                        if (DbHelperSQL.ExecuteSql(ledgerSql) > 0)
                                                        {
                                                            refundCount++;
                                                            // Adds leftFen, the amount refunded from this row,
                                                            // not the row's full issender.
                                                            refundedFen += leftFen;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Restores the pre-deduction balance using the
                                                    // partial amount that was taken.
                                                    decimal balanceRestored = balanceAfter + (Convert.ToDecimal(leftFen) / 100M);
                                                    sqlParts = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", cardAccount.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,", leftFen / 100M, ",0,", balanceRestored, ",'1','',0,'0',null,0,'微信退费回滚','4',0) " };
                                                    string rollbackDepositSql = string.Concat(sqlParts);
                                                    if (DbHelperSQL.ExecuteSqlHIS(rollbackDepositSql, weixin.id) > 0)
                                                    {
                                                        sqlParts = new object[] { "update YY_JZBRK set yjlj=yjlj+", leftFen / 100M, ",yjye=yjye+", leftFen / 100M, "   where xh =  '", cardAccount.Rows[0]["xh"].ToString(), "' " };
                                                        accountSql = string.Concat(sqlParts);
                                                        if (DbHelperSQL.ExecuteSqlHIS(accountSql, weixin.id) > 0)
                                                        {
                                                            this.JscriptMsg("退款失败，请返回重试!", "jiuzhenkatuifeilist.aspx", "Error");
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                decimal balanceRestored = balanceAfter + (Convert.ToDecimal(leftFen) / 100M);
                                                sqlParts = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", cardAccount.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,", leftFen / 100M, ",0,", balanceRestored, ",'1','',0,'0',null,0,'微信退费回滚','4',0) " };
                                                string rollbackDepositSql = string.Concat(sqlParts);
                                                // The refunded guard keeps a confirmed partial
                                                // refund from being credited back when a later step
                                                // throws.
                                                if (!refunded && DbHelperSQL.ExecuteSqlHIS(rollbackDepositSql, weixin.id) > 0)
                                                {
                                                    sqlParts = new object[] { "update YY_JZBRK set yjlj=yjlj+", leftFen / 100M, ",yjye=yjye+", leftFen / 100M, "   where xh =  '", cardAccount.Rows[0]["xh"].ToString(), "' " };
                                                    accountSql = string.Concat(sqlParts);
                                                    if (DbHelperSQL.ExecuteSqlHIS(accountSql, weixin.id) > 0)
                                                    {
                                                        this.JscriptMsg("退款失败，请返回重试!", "jiuzhenkatuifeilist.aspx", "Error");
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Lowers the amount still owed by the row's full issender, as read from
                        // the selection, whichever branch ran. Example: 15000 - 10000 leaves 5000
                        // for the next row, and 5000 - 8000 gives -3000, which ends refunding.
                        leftFen -= Convert.ToDecimal(topUps.Rows[i]["issender"].ToString()) * 100M;
                    }
                }
                // Succeeds only when every attempted piece went through and was recorded. A
                // shortfall from a skipped row, a failed refund, or too few top-ups ends in the
                // failure message.
                if (refundedFen == (Convert.ToDecimal(refundText) * 100M))
                {
                    // Finds every openid whose YY_UserDetail entry carries this card number,
                    // through the link from each detail row's mainid to YY_UserMain.
                    string followerSql = "select  M.openid from YY_UserDetail as D,YY_UserMain as M where D.mainid=m.id and D.cardno='" + this.txtZYH.Text.Trim().Replace("'", "''") + "'";
                    DataTable followers = DbHelperSQL.Query(followerSql).Tables[0];
                    if (followers.Rows.Count > 0)
                    {
                        for (int j = 0; j < followers.Rows.Count; j++)
                        {
                            WeiXinCRMComm comm = new WeiXinCRMComm();
                            string err = "";
                            // A token is requested for every follower. The err output is not read.
                            string accToken = comm.getAccessToken(weixin.id, out err);
                            StringBuilder builder = new StringBuilder();
                            builder.Append("{\"touser\":\"" + followers.Rows[j]["openid"].ToString() + "\",");
                            builder.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                            builder.Append("\"url\":\"\",");
                            builder.Append("\"topcolor\":\"#FF0000\",");
                            builder.Append("\"data\":{");
                            // Only the patient name is escaped for backslashes and double quotes
                            // before being placed in the hand-built JSON string. The card number
                            // is inserted as it is.
                            builder.Append("\"first\":{\"value\":\"您好，" + this.txtHZXM.Text.Trim().Replace("\\", "\\\\").Replace("\"", "\\\"") + "您已退费成功。\\n就诊卡号：" + this.txtZYH.Text.Trim() + "\",\"color\":\"#173177\"},");
                            builder.Append("\"keyword1\":{\"value\":\"" + refundTradeNo + "\",\"color\":\"#173177\"},");
                            // The amount shown is refundedFen converted back to whole units, which
                            // the check above has made equal to the requested amount.
                            builder.Append("\"keyword2\":{\"value\":\"" + (refundedFen / 100M) + "元\",\"color\":\"#173177\"},");
                            builder.Append("\"keyword3\":{\"value\":\"" + DateTime.Now.ToString() + "\",\"color\":\"#173177\"},");
                            builder.Append("\"keyword4\":{\"value\":\"1-3个工作日内，具体时间以银行通知为准。\",\"color\":\"#173177\"},");
                            // The number of separate gateway refunds the request was split into
                            // comes from refundCount.
                            builder.Append("\"remark\":{\"value\":\"本次退费按照您的微信支付订单共拆分为" + refundCount + "个退费订单,每笔款项将自动退回您的付款账户，请留意账户变化。【示例门诊部】\",\"color\":\"#DC143C\"}}}");
                            // The send result is ignored, so a failed message still leads to the
                            // success alert below.
                            Send(accToken, builder.ToString());
                        }
                    }
                    else
                    {
                        // Returns before the normal success message. The refunds and ledger rows
                        // are already written at this point.
                        this.JscriptMsg("退费成功，但是未找到用户微信ID，无法对其发送消息！", "jiuzhenkatuifeilist.aspx", "Error");
                        return;
                    }
                    // The amount reported is the raw text the operator submitted.
                    this.JscriptMsg("退费成功!本次退费金额" + refundText + "元。", "jiuzhenkatuifeilist.aspx", "Error");
                }
                else
                {
                    // Shown whenever the refunded total differs from the request, even if some
                    // pieces were refunded and recorded.
                    this.JscriptMsg("退费不成功，请务必致电0000-1234567咨询!", "jiuzhenkatuifeilist.aspx", "Error");
                }
            }
        }

        /// <summary>
        /// Inserts one row into YY_ZYYJTF from the given strings, with tfsj set to the current
        /// server time. It returns true when the insert affected at least one row. The arguments
        /// are placed into the SQL text exactly as passed.
        /// </summary>
        protected bool InsertTFRecord(string tuikaundahao, string czyh, string czym, string zyh, string hzxm, string tfje, string shijituifei, string hcxh, string tkdh)
        {
            return (DbHelperSQL.ExecuteSql("INSERT INTO YY_ZYYJTF (tuikaundahao,czry,czxm,zyh,hzxm,tfje,shijituifei,tfsj,hcxh,tkdh) VALUES  ('" + tuikaundahao + "','" + czyh + "','" + czym + "','" + zyh + "','" + hzxm + "','" + tfje + "','" + shijituifei + "','" + DateTime.Now.ToString() + "','" + hcxh + "','" + tkdh + "' )") > 0);
        }

        /// <summary>
        /// Fills the display labels from HIS for a card: the card number, patient name and phone
        /// from SF_BRXXK, the balance from the active YY_JZBRK row, and the top-up sum for txtWXKT.
        /// The guard tests txtZYH rather than the cardno argument. Page_Load sets both to the same
        /// query-string value before calling.
        /// </summary>
        protected void GetOrderInfo(string cardno)
        {
            SelraDex.Model.wx_userweixin modelByID = base.GetWeiXinCode();
            if (!string.IsNullOrEmpty(this.txtZYH.Text.Trim()))
            {
                string str = "select * from SF_BRXXK   where   cardno = '" + (cardno ?? "").Replace("'", "''") + "' ";
                DataTable table = DbHelperSQL.QueryHIS(str, modelByID.id, "HIS").Tables[0];
                if (table.Rows.Count > 0)
                {
                    this.txtZYH.Text = table.Rows[0]["cardno"].ToString();
                    this.txtHZXM.Text = table.Rows[0]["hzxm"].ToString();
                    this.txtLXDH.Text = table.Rows[0]["lxdh"].ToString();
                    // Reads the same active account row (jlzt = 0) that btnSubmit_Click later
                    // deducts from.
                    string s = "select  xh,yjye from YY_JZBRK(nolock) where patid= '" + table.Rows[0]["patid"].ToString() + "' and jlzt = 0";
                    DataTable table2 = DbHelperSQL.QueryHIS(s, modelByID.id, "HIS").Tables[0];
                    if (table2.Rows.Count > 0)
                    {
                        this.txtCURYUE.Text = table2.Rows[0]["yjye"].ToString();
                        // Adds up issender over qualifying top-ups from the last 360 days, with
                        // the same flag and nonzero filter the refund loop uses. The submit path
                        // instead uses every date up to today.
                        string commandText = "SELECT  SUM(CAST(issender as decimal(18, 2)))   FROM [dbo].[YY_JZKCZ] WHERE cardno='" + this.txtZYH.Text.Trim().Replace("'", "''") + "' and flag IN ('1','7') and issender!='0' and CAST(createdate as datetime) >= cast('" + DateTime.Now.AddDays(-360.0) + "' as datetime)";
                        DataTable table3 = DbHelperSQL.Query(commandText).Tables[0];
                        // SUM over no rows returns NULL, which becomes an empty string here and is
                        // shown as 0.
                        if (string.IsNullOrEmpty(table3.Rows[0][0].ToString()))
                        {
                            this.txtWXKT.Text = "0";
                        }
                        else
                        {
                            this.txtWXKT.Text = table3.Rows[0][0].ToString();
                        }
                    }
                }
                else
                {
                    // Clears the card field before the alert, so nothing stays displayed for a
                    // card HIS does not know.
                    this.txtZYH.Text = "";
                    this.JscriptMsg("该卡信息查询不到，是无效卡！", "back", "Error");
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Checks the View right on every request, postbacks included, before anything else
            // runs.
            ChkAdminLevel("weixin_jiuzhenkatuifei", MXEnums.ActionEnum.View.ToString()); //检查权限
            string queryString = MXRequest.GetQueryString("cardno");
            string s = MXRequest.GetQueryString("tuifejine");
            // Only the first GET fills the fields. On postback the labels keep their view-state
            // values, which btnSubmit_Click then reads.
            if (!base.IsPostBack)
            {
                this.txtZYH.Text = queryString;
                this.GetOrderInfo(queryString);
                this.txtTFJE.Text = s;
                // A yyyyMMddHHmmss timestamp taken when the page was opened. It is separate from
                // the one btnSubmit_Click creates at submit time.
                this.hidTFDH.Value = DateTime.Now.ToString("yyyyMMddHHmmss");
            }
        }

        /// <summary>
        /// POSTs postData as UTF-8 bytes with a form content type, follows redirects, and returns
        /// the whole response body decoded as UTF-8. Network or HTTP errors thrown by
        /// GetRequestStream or GetResponse reach the caller.
        /// </summary>
        public static string PostUrl(string url, string postData)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(postData);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.CookieContainer = new CookieContainer();
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = bytes.Length;
            Stream requestStream = request.GetRequestStream();
            requestStream.Write(bytes, 0, bytes.Length);
            requestStream.Close();
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            Stream stream = response.GetResponseStream();
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string content = reader.ReadToEnd();
            response.Close();
            return content;
        }

        /// <summary>
        /// Builds the WeChat template-message send URL with the access token in the query string
        /// and posts the JSON body through PostUrl, returning the raw reply.
        /// </summary>
        public static string Send(string access_token, string postData)
        {
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}

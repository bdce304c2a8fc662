/*
 * Refunds an inpatient's deposit through WeChat, splitting the requested amount across the
 * patient's earlier WeChat top-up payments. On first load, Page_Load copies the card number,
 * requested amount and admission date from the query string into controls and stamps a refund
 * order number. GetOrderInfo then fills the patient's name, ward, deposit total, charges and
 * balance from the HIS database, and the WeChat top-up sum from the local database. On postback,
 * btnSubmit_Click reads those controls back and rejects a repeated refund order number. It then
 * walks the top-up rows newest first; for each payment it uses, it writes a reversal row in HIS,
 * calls Refund.Run and updates the local records. InsertTFRecord, SqlText, Send and PostUrl handle
 * the reconciliation insert, quote escaping and the closing template-message notice.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.API;
using SelraDex.Web.sytaren.jiaofeiguanli.business;
using SelraDex.WeiXinComm;
using System.IO;
using System.Data.SqlClient;
using System.Net;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Text;
using ThoughtWorks.QRCode.Codec;
namespace SelraDex.Web.admin.custommanage
{
    /// <summary>
    /// Page class; every SQL string here is built by concatenation, with text values passed through
    /// SqlText and HIS ids inserted as read.
    /// </summary>
    public class zyfmanagedd : SelraDex.Web.UI.ManagePage
    {
        /// <summary>
        /// Filled in btnSubmit_Click by GetAdminInfo; its user_name and real_name are written into
        /// every local refund row and reconciliation record.
        /// </summary>
        protected SelraDex.Model.manager admin_info = null;
        protected HtmlForm form1;
        /// <summary>
        /// Holds the admission date exactly as passed in the query string, not reformatted;
        /// btnSubmit_Click uses it as the lower bound on createdate when selecting top-up rows to
        /// refund.
        /// </summary>
        protected HiddenField txtRYRQ;
        /// <summary>
        /// Refund order number generated at first render; it is posted back unchanged, so it both
        /// names every refund row of one submission and acts as the duplicate-submission key in
        /// YY_TFDDH.
        /// </summary>
        protected HiddenField hidTFDH;
        protected Label txtZYH;
        protected Label txtHZXM;
        protected Label txtSZBQ;
        /// <summary>
        /// Deposit total from HIS, truncated to two decimals by GetOrderInfo.
        /// </summary>
        protected Label txtYJJLJ;
        /// <summary>
        /// Total charges from HIS (zje minus yhje), truncated to two decimals or "0" when HIS
        /// returns none.
        /// </summary>
        protected Label txtFYZJE;
        /// <summary>
        /// Balance computed in C# as deposit total minus charges; btnSubmit_Click reads it but the
        /// refund checks use the HIS balance instead.
        /// </summary>
        protected Label txtYJJYE;
        /// <summary>
        /// Sum of issender over the patient's WeChat top-ups since admission, or "0" when none
        /// match.
        /// </summary>
        protected Label txtWXGZLJ;
        /// <summary>
        /// Requested refund amount in yuan, taken from the query string; btnSubmit_Click converts
        /// it to cents and compares the final refunded sum against it.
        /// </summary>
        protected Label txtTFJE;
        protected HtmlGenericControl div_gongju;
        protected Button btnSubmit;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before any query value is read.
            ChkAdminLevel("weixin_chongzhiguanli", MXEnums.ActionEnum.View.ToString()); //检查权限
            string cardno = MXRequest.GetQueryString("cardno");
            string tuifejine = MXRequest.GetQueryString("tuifejine");
            string ryrq = MXRequest.GetQueryString("ryrq");
            // Controls are filled only on the first request; on the refund postback the labels
            // keep these values through view state and the hidden fields through the form, and
            // btnSubmit_Click reads them back from there.
            if (!Page.IsPostBack)
            {
                // Must be set before GetOrderInfo, because that method tests txtZYH.Text, not its
                // parameter, for emptiness.
                txtZYH.Text = cardno;
                GetOrderInfo(cardno);
                txtTFJE.Text = tuifejine;
                txtRYRQ.Value = ryrq;
                // Timestamp to the second. Because it is fixed when the page first renders,
                // submitting the same page twice posts the same number, and btnSubmit_Click
                // refuses the second try. Two pages opened in the same second get the same number,
                // so only the first one's submit passes the YY_TFDDH check.
                hidTFDH.Value = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            }
        }

        /// <summary>
        ///  获取病人对应住院信息
        /// </summary>
        /// <param name="cardno"></param>
        protected void GetOrderInfo(string cardno)
        {
            // wximodel.id is handed to every QueryHIS call below, together with "HIS", to reach
            // the hospital database.
            var wximodel = GetWeiXinCode();
            if (!string.IsNullOrEmpty(txtZYH.Text.Trim()))
            {
                // Sorted by syxh descending so Rows[0] is the matching row with the largest syxh;
                // the brzt filter is repeated in the batch below.
                string sql = "select * from ZY_BRSYK where blh= '" + SqlText(cardno) + "' and brzt not in (3,8,9) order by syxh desc";
                DataTable dt_Cost = DbHelperSQL.QueryHIS(sql, wximodel.id, "HIS").Tables[0];
                if (dt_Cost.Rows.Count > 0)
                {

                    #region 获取在院信息
                    // Builds a single T-SQL batch keyed on that syxh. If the row has vanished by
                    // the time the batch runs, the guard returns a two-column row ('F' plus a
                    // message) and stops, which the column-count test further down tells apart
                    // from the normal result.
                    String sql_zyyj = " \r\ndeclare @yjjlj ut_money,  \r\n  @yjye ut_money,  \r\n  @zje ut_money,  \r\n  @zfje ut_money,\r\n@szbq ut_mc32 ,\r\n@ryrq ut_rq16\r\n  \r\nif not exists(select 1 from ZY_BRSYK(NOLOCK) where syxh = '" + dt_Cost.Rows[0]["syxh"].ToString() + "' and brzt not in (3,8,9)) ";
                    // @yjjlj sums jje minus dje over the ZYB_BRYJK rows with jlzt = 0; the next
                    // statement takes yje from the row with the highest xh as @yjye.
                    sql_zyyj += "begin  \r\n select 'F','没有查询到此病人的当前在院信息！'  \r\n return  \r\nend  \r\n  \r\nselect @yjjlj = SUM(jje-dje) from ZYB_BRYJK(NOLOCK) where syxh = '" + dt_Cost.Rows[0]["syxh"].ToString() + "' and jlzt =0  ";
                    sql_zyyj += "select top 1  @yjye = yje from ZYB_BRYJK(NOLOCK) where syxh = '" + dt_Cost.Rows[0]["syxh"].ToString() + "' order by xh desc  ";
                    sql_zyyj += "select  @ryrq=ryrq from ZY_BRSYK(NOLOCK) where syxh = '" + dt_Cost.Rows[0]["syxh"].ToString() + "' and brzt not in (3,8,9) ";
                    // Charges come from the ZY_BRJSK row with jlzt = 0 and ybjszt other than 2;
                    // when several rows match, SQL Server assigns from one of them, and when none
                    // match, @zje and @zfje stay NULL.
                    sql_zyyj += "select @zje = zje-yhje,@zfje = zfje from ZY_BRJSK(NOLOCK) WHERE syxh = '" + dt_Cost.Rows[0]["syxh"].ToString() + "' and jlzt = 0 and ybjszt <> 2  ";
                    sql_zyyj += "select @szbq =name from ZY_BQDMK where id=(select bqdm from ZY_BRSYK where syxh='" + dt_Cost.Rows[0]["syxh"].ToString() + "')  ";

                    // Final result has six columns. isnull turns missing yjjlj into 0, and yjye is
                    // the latest yje minus zfje with NULLs as 0; zje, zfje, szbq and ryrq can
                    // still come back NULL.
                    sql_zyyj += "select isnull(@yjjlj,0) yjjlj,isnull(@yjye,0) - ISNULL(@zfje,0)  yjye,@zje zje,@zfje zfje, @szbq szbq ,  @ryrq ryrq   ";
                    DataTable dt_zyyj = DbHelperSQL.QueryHIS(sql_zyyj, wximodel.id, "HIS").Tables[0];
                    #endregion

                    #region 微信缴费部分
                    DataTable wxdtCharge = new DataTable();
                    string dt = dt_zyyj.Rows[0]["ryrq"].ToString();
                    // Rebuilds ryrq for SQL casting: the first four characters, then characters
                    // 4–5 and 6–7, joined with dashes, then a space and everything from index 8. A
                    // value shorter than eight characters throws here.
                    string ryrqs = dt.Substring(0, 4) + "-" + dt.Substring(4, 2) + "-" + dt.Substring(6, 2) + " " + dt.Substring(8);
                    // SUM with no matching rows still returns one row holding NULL, which the
                    // IsNullOrEmpty test below turns into "0".
                    string sql_wxcharge = "SELECT  SUM(CAST(issender as decimal(18, 2)))   FROM [dbo].[YY_JZKCZ] WHERE cardno='" + SqlText(cardno) + "' and flag in ('2','8') and issender!='0' and CAST(createdate as datetime) >= cast('" + ryrqs + "' as datetime)";
                    wxdtCharge = DbHelperSQL.Query(sql_wxcharge).Tables[0];
                    #endregion

                    // Six columns means the normal result; the two-column 'F' result falls to the
                    // else branch that blanks the labels.
                    if (dt_zyyj.Columns.Count > 2)
                    {
                        txtHZXM.Text = dt_Cost.Rows[0]["hzxm"].ToString();
                        txtSZBQ.Text = dt_zyyj.Rows[0]["szbq"].ToString();
                        // Truncates to two decimals by cutting after the point plus two
                        // characters: "1234.5600" has the point at index 4, so Substring(0, 7)
                        // gives "1234.56". There is no rounding.
                        txtYJJLJ.Text = dt_zyyj.Rows[0]["yjjlj"].ToString().Substring(0, dt_zyyj.Rows[0]["yjjlj"].ToString().IndexOf(".") + 3);
                        string zje = dt_zyyj.Rows[0]["zje"].ToString();
                        // Same truncation, but guarded: a NULL zje prints as an empty string with
                        // no point, stays empty, and is set to "0" two lines below.
                        txtFYZJE.Text = zje.IndexOf(".") >= 0 ? zje.Substring(0, zje.IndexOf(".") + 3) : zje;

                        if (string.IsNullOrEmpty(txtYJJLJ.Text)) 
                            txtYJJLJ.Text = "0";

                        if (string.IsNullOrEmpty(txtFYZJE.Text))
                            txtFYZJE.Text = "0";

                        // Example: 1234.56 deposits minus 1000.00 charges shows 234.56.
                        // Convert.ToDecimal throws if either label holds text that is not a
                        // number.
                        txtYJJYE.Text = (Convert.ToDecimal(txtYJJLJ.Text) - Convert.ToDecimal(txtFYZJE.Text)).ToString();

                        if (wxdtCharge.Rows.Count>0)
                        {
                            // DBNull prints as an empty string, which is how the no-match case of
                            // the SUM shows up.
                            if (string.IsNullOrEmpty(wxdtCharge.Rows[0][0].ToString()))
                            {
                                txtWXGZLJ.Text = "0";
                            }
                            else
                            {
                                txtWXGZLJ.Text = wxdtCharge.Rows[0][0].ToString();
                            }
                            
                        }
                        else
                        {
                            txtWXGZLJ.Text = "0";
                        }
                        
                    }
                    else
                    {
                        // txtYJJYE and txtWXGZLJ's siblings are cleared for the 'F' result;
                        // txtYJJYE keeps whatever it had.
                        txtHZXM.Text = "";
                        txtSZBQ.Text = "";
                        txtYJJLJ.Text = "";
                        txtFYZJE.Text = "";
                        txtWXGZLJ.Text = "";
                    }

                }
                else
                {
                    // No HIS inpatient row matched the card number; the alert points back to
                    // zyfmanagelist.aspx.
                    ShowConfirmAlert("没有查询到此病人的当前在院信息！", "zyfmanagelist.aspx");
                }
            }
            else
            {
                ShowConfirmAlert("住院号不能为空！", "zyfmanagelist.aspx");
            }

        }

        //住院退费
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            var wximodel = GetWeiXinCode();
            admin_info = GetAdminInfo();
            // Amounts and names are read from the controls restored on postback, not from the
            // query string, so they match what GetOrderInfo showed.
            string tuifeijine = txtTFJE.Text.Trim();
            string yujiaojinye = txtYJJYE.Text.Trim();
           
            string bingrxingming = txtHZXM.Text.Trim();
            string zhuyuanhao = txtZYH.Text.Trim();
            string tuifeidingdan = hidTFDH.Value;
            // Looks for the refund order number posted back in hidTFDH; a hit means this page was
            // already submitted.
            string sql_sele = "SELECT     id, tuifeidingdan FROM    YY_TFDDH WHERE tuifeidingdan='" + SqlText(tuifeidingdan) + "'";
            DataTable dt = DbHelperSQL.Query(sql_sele).Tables[0];
            if (dt.Rows.Count > 0)
            {
                ShowConfirmAlert("退费订单已经存在无法重复提交！", "zyfmanagelist.aspx");
            }
            else
            {
                // Reserves the number before any money moves. It stays reserved even when a later
                // step fails, so the same page can never retry; a fresh page load is needed for a
                // new number.
                string sql_ins = "INSERT INTO  YY_TFDDH   ( tuifeidingdan )  VALUES ( '" + SqlText(tuifeidingdan) + "')";
                if (DbHelperSQL.ExecuteSql(sql_ins) > 0)
                {
                    // Works in cents from here on: "150.00" becomes 15000.00. Convert.ToDecimal
                    // throws on empty or non-numeric text, and nothing here catches it.
                    decimal decimaltuifeijine = Convert.ToDecimal(tuifeijine) * 100;

                    string ksrq = System.DateTime.Now.ToShortDateString();
                    string jsrq = System.DateTime.Now.ToShortDateString();


                    // Top-ups with issender not '0', newest first by id; issender is each
                    // payment's still-refundable amount in yuan.
                    string sql_sel2 = "SELECT  * FROM YY_JZKCZ WHERE cardno='" + SqlText(zhuyuanhao) + "' and flag in ('2','8') and issender!='0' and CAST(createdate as datetime) >= cast('" + SqlText(txtRYRQ.Value) + "' as datetime)  order by id desc";
                    DataTable dt2 = DbHelperSQL.Query(sql_sel2).Tables[0];
                    if (dt2.Rows.Count > 0)
                    {
                        int insertcount = 0;
                        decimal sumtf = 0;
                        // insertcount counts split refunds fully recorded, and sumtf adds up their
                        // cents; both feed the final check and the message.
                        for (int j = 0; j < dt2.Rows.Count; j++)
                        {
                            // Every row is visited, but work happens only while some of the
                            // requested cents remain.
                            if (decimaltuifeijine > 0)
                            {
                                // tfje is the payment's original totalje in cents. Decimal keeps
                                // the scale of the parsed text, so "100.00" × 100 prints as
                                // 10000.00 when passed on as a string.
                                decimal tfje = Convert.ToDecimal(dt2.Rows[j]["totalje"].ToString()) * 100;
                                decimal yifeijine = Convert.ToDecimal(dt2.Rows[j]["issender"].ToString()) * 100;
                                // Example with 15000 requested: a first payment with issender 100
                                // (10000 cents) leaves 5000 ≥ 0, so it is refunded in full. A
                                // second payment with issender 80 (8000 cents) leaves −3000, so
                                // only the remaining 5000 is refunded from it.
                                decimal syyejine = decimaltuifeijine - yifeijine;
                                if (syyejine >= 0)
                                {
                                    //使用可退金额退
                                    #region 调用住院微信退费接口
                                    string sql_ins2 = "select * from ZY_BRSYK   where blh = '" + SqlText(txtZYH.Text.Trim()) + "' and brzt not in (3,8,9)";
                                    // The HIS lookups are repeated for each payment; this query
                                    // has no ORDER BY, so Rows[0] is whichever matching row HIS
                                    // returns first.
                                    DataTable dt_Cost1 = DbHelperSQL.QueryHIS(sql_ins2, wximodel.id, "HIS").Tables[0]; //查询住院信息
                                    if (dt_Cost1.Rows.Count > 0)
                                    {
                                        // The first open settlement row's xh becomes jsxh in the
                                        // reversal row; with no such row the refund stops with an
                                        // alert.
                                        string sql_ins5 = "select * from ZY_BRJSK where syxh=" + dt_Cost1.Rows[0]["syxh"].ToString() + " and jszt=0 and ybjszt in (0,1) and jlzt=0 ";
                                        DataTable dt_Cost11 = DbHelperSQL.QueryHIS(sql_ins5, wximodel.id, "HIS").Tables[0];//查询住院结算记录
                                        if (dt_Cost11.Rows.Count > 0)
                                        {
                                            // The yje of the row with the highest xh is taken as
                                            // the current HIS deposit balance; it stays 0 when the
                                            // patient has no rows.
                                            string sql_BLzterjk = "select yje from ZYB_BRYJK where syxh=" + dt_Cost1.Rows[0]["syxh"].ToString() + " order by xh desc";
                                            DataTable dt_BLzterjk = DbHelperSQL.QueryHIS(sql_BLzterjk, wximodel.id, "HIS").Tables[0];//查询预交金余额

                                            // memo2 links a HIS deposit row to the local YY_JZKCZ
                                            // id of this payment; that row's xh becomes hcxh in
                                            // the reversal. Without the link the refund stops at
                                            // the alert below.
                                            string sqlhcxh = "select xh from ZYB_BRYJK(NOLOCK) where syxh = '" + dt_Cost1.Rows[0]["syxh"].ToString() + "' and memo2='" + dt2.Rows[j]["id"].ToString() + "' ";

                                            DataTable dthcxh = DbHelperSQL.QueryHIS(sqlhcxh, wximodel.id, "HIS").Tables[0];

                                            decimal BLzteryej = 0;
                                            if (dt_BLzterjk.Rows.Count > 0)
                                            {
                                                BLzteryej = Convert.ToDecimal(dt_BLzterjk.Rows[0][0].ToString());
                                            }
                                            // Full-refund branch: the amount for this payment is
                                            // its whole issender.
                                            if (dthcxh.Rows.Count > 0)
                                            {
                                                //微信退费
                                                #region 白卡退费操作
                                                if ((BLzteryej - Convert.ToDecimal(yifeijine) / 100) >= 0)//预交金是否可以退费
                                                {
                                                    decimal yujinjineduxingui = (BLzteryej - Convert.ToDecimal(yifeijine) / 100);//预交金余额


                                                    // Reversal row with jje 0, dje set to the refunded
                                                    // yuan and yje set to the new balance; lrrq joins
                                                    // getdate in style 112 (yyyymmdd) and style 8
                                                    // (hh:mi:ss). It is written before the WeChat call,
                                                    // which is why the later failure alerts report the
                                                    // HIS side as already refunded.
                                                    string HISYJJhongchongInsertsqlforBrykConnect = "insert ZYB_BRYJK(fpjxh,fph,syxh,czyh,czym,lrrq,jje,dje,yje,  \r\n  zffs,khyh,zph,czlb,jsxh,hcxh,jlzt,jszt,memo,zpdw,ncs ,ylksqxh,ylkzxlsh,ylcardno,jzbrkxh,memo2,bdyhklsh,zpzh,yjjclb)  \r\n  values(0,0,'" + dt_Cost1.Rows[0]["syxh"].ToString() + "','55555','微信住院',convert(char(8),getdate(),112)+convert(char(8),getdate(),8),0," + Convert.ToDecimal(yifeijine) / 100 + "," + yujinjineduxingui + ",'1','','','1','" + dt_Cost11.Rows[0]["xh"].ToString() + "','" + dthcxh.Rows[0]["xh"].ToString() + "',0,0,'微信红冲','',0,'','','',0,'','','',0)";
                                                    if (DbHelperSQL.ExecuteSqlHIS(HISYJJhongchongInsertsqlforBrykConnect, wximodel.id) > 0)
                                                    {
                                                        // Set only once WeChat reports success, so the catch
                                                        // block can say whether the money already went back.
                                                        bool refunded = false;
                                                        try
                                                        {

                                                            var chuzhiquyu = "";
                                                            // The prefix with 刷卡支付 ends with the shorter prefix,
                                                            // so it is tested first; stripping only the shorter
                                                            // one would leave 刷卡支付 in front of the order number.
                                                            if (dt2.Rows[j]["remark"].ToString().Contains("刷卡支付"))
                                                            {
                                                                chuzhiquyu = dt2.Rows[j]["remark"].ToString().Replace("刷卡支付住院预交金，财付通订单号：", "").Trim();
                                                            }
                                                            else
                                                            {
                                                                chuzhiquyu = dt2.Rows[j]["remark"].ToString().Replace("住院预交金，财付通订单号：", "").Trim();
                                                            }

                                                            var b = dt2.Rows[j]["tradeno"].ToString();
                                                            // Receives the order number left after stripping the
                                                            // remark's prefix, the payment's tradeno, the
                                                            // payment total in cents and this refund in cents,
                                                            // all as strings.
                                                            string wxtfres = Refund.Run(chuzhiquyu, b, tfje.ToString(), yifeijine.ToString());

                                                            string return_code = "";
                                                            string result_code = "";
                                                            string return_msg = "";
                                                            string refund_id = "";
                                                            // The reply is read as "key=value" pieces separated
                                                            // by <br> in any case. Pieces are matched with
                                                            // Contains, and a later matching piece overwrites an
                                                            // earlier one.
                                                            string[] logreslt = System.Text.RegularExpressions.Regex.Split(wxtfres.ToString(), "<br>", RegexOptions.IgnoreCase);
                                                            foreach (string aa in logreslt)
                                                            {
                                                                if (aa.Contains("return_code"))
                                                                {
                                                                    return_code = aa.Replace("return_code=", "");
                                                                }
                                                                if (aa.Contains("result_code"))
                                                                {
                                                                    result_code = aa.Replace("result_code=", "");
                                                                }
                                                                if (aa.Contains("return_msg"))
                                                                {
                                                                    return_msg = aa.Replace("return_msg=", "");
                                                                }
                                                                if (aa.Contains("refund_id"))
                                                                {
                                                                    refund_id = aa.Replace("refund_id=", "");
                                                                }
                                                            }

                                                            // All three must match exactly; any other reply goes
                                                            // to the failure alert even if WeChat may have
                                                            // acted.
                                                            if (return_code == "SUCCESS" && result_code == "SUCCESS" && return_msg == "OK")
                                                            {
                                                                refunded = true;

                                                                //只有当金额为0时候才能将订单设置为0
                                                                string updatesql = "update YY_JZKCZ set issender='0' where tradeno='" + b + "'";
                                                                // Setting issender to '0' on the payment's tradeno
                                                                // removes it from later queries, which all filter
                                                                // issender != '0'.
                                                                if (DbHelperSQL.ExecuteSql(updatesql) > 0)
                                                                {
                                                                    // Adds a local row with flag '4' under the refund
                                                                    // order number; totalje holds the whole requested
                                                                    // amount and issender holds this split in yuan. Flag
                                                                    // '4' is outside ('2','8'), so these rows are never
                                                                    // picked up as top-ups.
                                                                    string insertcashsql = "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('" + SqlText(tuifeidingdan) + "','" + SqlText(zhuyuanhao) + "','" + SqlText(bingrxingming) + "','" + SqlText(tuifeijine) + "','4','住院预交退费，财付通订单号：" + b + "，退款单号：" + refund_id + "','" + System.DateTime.Now.ToString() + "','" + (yifeijine / 100).ToString() + "','" + admin_info.user_name + "','" + admin_info.real_name + "')";
                                                                    if (DbHelperSQL.ExecuteSql(insertcashsql) > 0)
                                                                    {
                                                                        // Passes the whole requested amount and this split's
                                                                        // actual amount separately, so the reconciliation
                                                                        // table can tie each split back to one request.
                                                                        if (InsertTFRecord(tuifeidingdan, admin_info.user_name, admin_info.real_name, zhuyuanhao, bingrxingming, txtTFJE.Text.Trim(), (Convert.ToDecimal(yifeijine) / 100).ToString(), dthcxh.Rows[0]["xh"].ToString(), refund_id))
                                                                        {
                                                                            insertcount++;
                                                                            sumtf = sumtf + yifeijine;
                                                                        }
                                                                        else
                                                                        {
                                                                            // Returning here leaves earlier payments in this
                                                                            // loop refunded and recorded; later payments are not
                                                                            // processed.
                                                                            ShowConfirmAlert("插入微信退费记录失败,请联系管理员。！", "zyfmanagelist.aspx");
                                                                            return;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // At this point the WeChat refund and the issender
                                                                        // update have both happened.
                                                                        ShowConfirmAlert("插入微信本地数据库退费记录时候失败，收费系统退费失败，但钱已经微信退回！", "zyfmanagelist.aspx");
                                                                        return;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    ShowConfirmAlert("更新微信本地数据库可退费余额时候失败，收费系统退费失败，但钱已经微信退回！", "zyfmanagelist.aspx");
                                                                    return;
                                                                }

                                                            }
                                                            else
                                                            {

                                                                // The HIS reversal row was inserted before this
                                                                // WeChat refusal and is not removed.
                                                                ShowConfirmAlert("微信端退费失败,住院系统退费成功，请联系管理员！", "zyfmanagelist.aspx");
                                                                return;
                                                            }

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // Covers Refund.Run throwing as well as any
                                                            // exception in the local updates that follow a
                                                            // reported success.
                                                            ShowConfirmAlert(refunded ? "微信已退费，但本地记录出错，请联系管理员！" : "网络故障退费失败,住院系统退费成功，请联系管理员！", "zyfmanagelist.aspx");
                                                            return;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        ShowConfirmAlert("住院系统插入红冲记录出错！", "zyfmanagelist.aspx");
                                                        return;
                                                    }
                                                }
                                                else
                                                {
                                                    ShowConfirmAlert("预交金余额小于退费金额，无法退费！", "zyfmanagelist.aspx");
                                                    return;
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                                ShowConfirmAlert("获取红冲序号错误，请联系管理员！", "zyfmanagelist.aspx");
                                                return;
                                            }



                                        }
                                        else
                                        {
                                            ShowConfirmAlert("严重警告，没有病号结算序号！", "zyfmanagelist.aspx");
                                            return;

                                        }
                                    }
                                    else
                                    {
                                        ShowConfirmAlert("严重警告，没有病号在院记录！", "zyfmanagelist.aspx");
                                        return;
                                    }

                                    #endregion
                                }
                                else
                                {
                                    #region 调用住院微信退费接口
                                    // Partial-refund branch: repeats the full branch's HIS
                                    // lookups, but charges only the remaining requested cents to
                                    // this payment.
                                    string sql_ins2 = "select * from ZY_BRSYK   where blh = '" + SqlText(txtZYH.Text.Trim()) + "' and brzt not in (3,8,9)";
                                    DataTable dt_Cost1 = DbHelperSQL.QueryHIS(sql_ins2, wximodel.id, "HIS").Tables[0]; //查询住院信息
                                    if (dt_Cost1.Rows.Count > 0)
                                    {
                                        string sql_ins5 = "select * from ZY_BRJSK where syxh=" + dt_Cost1.Rows[0]["syxh"].ToString() + " and jszt=0 and ybjszt in (0,1) and jlzt=0 ";
                                        DataTable dt_Cost11 = DbHelperSQL.QueryHIS(sql_ins5, wximodel.id, "HIS").Tables[0];//查询住院结算记录
                                        if (dt_Cost11.Rows.Count > 0)
                                        {
                                            string sql_BLzterjk = "select yje from ZYB_BRYJK where syxh=" + dt_Cost1.Rows[0]["syxh"].ToString() + " order by xh desc";
                                            DataTable dt_BLzterjk = DbHelperSQL.QueryHIS(sql_BLzterjk, wximodel.id, "HIS").Tables[0];//查询预交金余额

                                            string sqlhcxh = "select xh from ZYB_BRYJK(NOLOCK) where syxh = '" + dt_Cost1.Rows[0]["syxh"].ToString() + "' and memo2='" + dt2.Rows[j]["id"].ToString() + "' ";

                                            DataTable dthcxh = DbHelperSQL.QueryHIS(sqlhcxh, wximodel.id, "HIS").Tables[0];

                                            decimal BLzteryej = 0;
                                            if (dt_BLzterjk.Rows.Count > 0)
                                            {
                                                BLzteryej = Convert.ToDecimal(dt_BLzterjk.Rows[0][0].ToString());
                                            }
                                            if (dthcxh.Rows.Count > 0)
                                            {
                                                #region 白卡退费操作
                                                // Checks the HIS balance against the remaining
                                                // request, not against this payment's issender.
                                                if ((BLzteryej - Convert.ToDecimal(decimaltuifeijine) / 100) >= 0)//预交金是否可以退费
                                                {
                                                    decimal yujinjineduxingui = (BLzteryej - Convert.ToDecimal(decimaltuifeijine) / 100);//预交金余额


                                                    // dje is the remaining request in yuan; yje is the
                                                    // balance after taking it.
                                                    string HISYJJhongchongInsertsqlforBrykConnect = "insert ZYB_BRYJK(fpjxh,fph,syxh,czyh,czym,lrrq,jje,dje,yje,  \r\n  zffs,khyh,zph,czlb,jsxh,hcxh,jlzt,jszt,memo,zpdw,ncs ,ylksqxh,ylkzxlsh,ylcardno,jzbrkxh,memo2,bdyhklsh,zpzh,yjjclb)  \r\n  values(0,0,'" + dt_Cost1.Rows[0]["syxh"].ToString() + "','55555','微信住院',convert(char(8),getdate(),112)+convert(char(8),getdate(),8),0," + Convert.ToDecimal(decimaltuifeijine) / 100 + "," + yujinjineduxingui + ",'1','','','1','" + dt_Cost11.Rows[0]["xh"].ToString() + "','" + dthcxh.Rows[0]["xh"].ToString() + "',0,0,'微信红冲','',0,'','','',0,'','','',0)";
                                                    if (DbHelperSQL.ExecuteSqlHIS(HISYJJhongchongInsertsqlforBrykConnect, wximodel.id) > 0)
                                                    {
                                                        bool refunded = false;
                                                        try
                                                        {

                                                            var chuzhiquyu = "";
                                                            if (dt2.Rows[j]["remark"].ToString().Contains("刷卡支付"))
                                                            {
                                                                chuzhiquyu = dt2.Rows[j]["remark"].ToString().Replace("刷卡支付住院预交金，财付通订单号：", "").Trim();
                                                            }
                                                            else
                                                            {
                                                                chuzhiquyu = dt2.Rows[j]["remark"].ToString().Replace("住院预交金，财付通订单号：", "").Trim();
                                                            }

                                                            var b = dt2.Rows[j]["tradeno"].ToString();
                                                            // The refund amount is the remaining request in
                                                            // cents, which is smaller than this payment's
                                                            // issender.
                                                            string wxtfres = Refund.Run(chuzhiquyu, b, tfje.ToString(), decimaltuifeijine.ToString());

                                                            string return_code = "";
                                                            string result_code = "";
                                                            string return_msg = "";
                                                            string refund_id = "";
                                                            string[] logreslt = System.Text.RegularExpressions.Regex.Split(wxtfres.ToString(), "<br>", RegexOptions.IgnoreCase);
                                                            foreach (string aa in logreslt)
                                                            {
                                                                if (aa.Contains("return_code"))
                                                                {
                                                                    return_code = aa.Replace("return_code=", "");
                                                                }
                                                                if (aa.Contains("result_code"))
                                                                {
                                                                    result_code = aa.Replace("result_code=", "");
                                                                }
                                                                if (aa.Contains("return_msg"))
                                                                {
                                                                    return_msg = aa.Replace("return_msg=", "");
                                                                }
                                                                if (aa.Contains("refund_id"))
                                                                {
                                                                    refund_id = aa.Replace("refund_id=", "");
                                                                }
                                                            }

                                                            if (return_code == "SUCCESS" && result_code == "SUCCESS" && return_msg == "OK")
                                                            {
                                                                refunded = true;

                                                                // Lowers issender by the part refunded: in the
                                                                // example, (8000 − 5000) / 100 leaves 30.
                                                                string updatesql = "update YY_JZKCZ set issender='" + ((yifeijine - decimaltuifeijine) / 100).ToString() + "' where tradeno='" + b + "'";
                                                                if (DbHelperSQL.ExecuteSql(updatesql) > 0)
                                                                {
                                                                    string insertcashsql = "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('" + SqlText(tuifeidingdan) + "','" + SqlText(zhuyuanhao) + "','" + SqlText(bingrxingming) + "','" + SqlText(tuifeijine) + "','4','住院预交退费，财付通订单号：" + b + "，退款单号：" + refund_id + "','" + System.DateTime.Now.ToString() + "','" + (decimaltuifeijine / 100).ToString() + "','" + admin_info.user_name + "','" + admin_info.real_name + "')";
                                                                    // Unlike the full branch, these two steps have no
                                                                    // failure alert. When either affects no rows, the
                                                                    // split is not counted, the loop ends at the
                                                                    // subtraction below, and the sum check reports a
                                                                    // mismatch.
                                                                    if (DbHelperSQL.ExecuteSql(insertcashsql) > 0)
                                                                    {
                                                                        if (InsertTFRecord(tuifeidingdan, admin_info.user_name, admin_info.real_name, zhuyuanhao, bingrxingming, txtTFJE.Text.Trim(), (Convert.ToDecimal(decimaltuifeijine) / 100).ToString(), dthcxh.Rows[0]["xh"].ToString(), refund_id))
                                                                        {
                                                                            insertcount++;
                                                                            sumtf = sumtf + decimaltuifeijine;
                                                                        }
                                                                        else
                                                                        {
                                                                            ShowConfirmAlert("插入微信退费记录失败,请联系管理员。！", "zyfmanagelist.aspx");
                                                                            return;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // As in the full branch, the HIS reversal row
                                                                // already exists when WeChat refuses.
                                                                ShowConfirmAlert("微信端退费失败,住院系统已退费成功！请联系管理员", "zyfmanagelist.aspx");
                                                                return;
                                                            }

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // Same meaning as the catch in the full branch; the
                                                            // refunded flag picks the message.
                                                            ShowConfirmAlert(refunded ? "微信已退费，但本地记录出错，请联系管理员！" : "网络故障退费失败,住院系统退费成功！请联系管理员", "zyfmanagelist.aspx");
                                                            return;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        ShowConfirmAlert("住院系统插入红冲记录出错！", "zyfmanagelist.aspx");
                                                        return;
                                                    }
                                                }
                                                else
                                                {
                                                    ShowConfirmAlert("预交金余额小于退费金额，无法退费！", "zyfmanagelist.aspx");
                                                    return;
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                                ShowConfirmAlert("获取红冲序号错误，请联系管理员！", "zyfmanagelist.aspx");
                                                return;
                                            }



                                        }
                                        else
                                        {
                                            ShowConfirmAlert("严重警告，没有病号结算序号！", "zyfmanagelist.aspx");
                                            return;

                                        }
                                    }
                                    else
                                    {
                                        ShowConfirmAlert("严重警告，没有病号在院记录！", "zyfmanagelist.aspx");
                                        return;
                                    }
                                    #endregion
                                }
                                // Subtracts this payment's issender in cents in both branches.
                                // After a full refund the remainder drops by exactly what was
                                // refunded (15000 → 5000). After a partial one it goes negative
                                // (5000 − 8000 = −3000), which stops further refunds.
                                decimaltuifeijine = decimaltuifeijine - Convert.ToDecimal(dt2.Rows[j]["issender"].ToString()) * 100;
                            }

                        }
                        // Compares cents. If the request exceeds all the refundable issender
                        // values, the loop runs out of rows with sumtf short and the mismatch
                        // alert shows, even though every listed payment was refunded.
                        if (sumtf == Convert.ToDecimal(tuifeijine) * 100)
                        {
                            #region 微信消息
                            // Finds the WeChat openids linked to this card number through
                            // YY_UserDetail and YY_UserMain.
                            string sql_getopenid = "select  M.openid from YY_UserDetail as D,YY_UserMain as M where D.mainid=m.id and D.cardno='" + SqlText(txtZYH.Text.Trim()) + "'";
                            DataTable dt_getopenid = DbHelperSQL.Query(sql_getopenid).Tables[0];
                            if (dt_getopenid.Rows.Count > 0)
                            {
                                // The return at the end of the first pass means at most one
                                // openid, the first row, receives the message.
                                for (int i = 0; i < dt_getopenid.Rows.Count; i++)
                                {
                                    //发送模板消息
                                    var comm = new WeiXinCRMComm();
                                    string error = "";
                                    // A token is requested for each message; the error text is not
                                    // checked before it is used.
                                    string access_token = comm.getAccessToken(3, out error);

                                    StringBuilder post = new StringBuilder();
                                    post.Append("{\"touser\":\"" + dt_getopenid.Rows[i]["openid"].ToString() + "\",");
                                    post.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                                    post.Append("\"url\":\"\",");
                                    post.Append("\"topcolor\":\"#FF0000\",");
                                    post.Append("\"data\":{");
                                    // Only the patient name is escaped for JSON (backslash, then
                                    // quote); the other inserted values go in as they are.
                                    post.Append("\"first\":{\"value\":\"您好:" + bingrxingming.Replace("\\", "\\\\").Replace("\"", "\\\"") + "您的住院预交金已退费成功。\\n住院号：" + zhuyuanhao + "\",\"color\":\"#173177\"},");
                                    post.Append("\"keyword1\":{\"value\":\"" + tuifeidingdan + "\",\"color\":\"#173177\"},");
                                    post.Append("\"keyword2\":{\"value\":\"" + ((decimal)(sumtf / 100)).ToString() + "元\",\"color\":\"#173177\"},");
                                    post.Append("\"keyword3\":{\"value\":\"" + System.DateTime.Now.ToString() + "\",\"color\":\"#173177\"},");
                                    post.Append("\"keyword4\":{\"value\":\"1-3个工作日内，具体时间以银行通知为准。\",\"color\":\"#173177\"},");
                                    // Tells the patient how many split refunds the request became,
                                    // using insertcount.
                                    post.Append("\"remark\":{\"value\":\"本次退费按照您的微信支付订单共拆分为" + insertcount + "个退费订单,每笔款项将自动退回您的付款账户，请留意账户变化。【示例医疗机构】\",\"color\":\"#DC143C\"}}}");
                                    var sendjson = post.ToString();
                                    // The reply is kept in rtnWXRes but not inspected; the success
                                    // alert follows whatever it says, and a WebException from
                                    // PostUrl is not caught here.
                                    string rtnWXRes = Send(access_token, sendjson);

                                    ShowConfirmAlert("退费成功，本次退费按照您的微信支付订单共拆分为" + insertcount + "个退费订单！", "zyfmanagelist.aspx");
                                    return;
                                }
                            }
                            else
                            {
                                // Refund finished, but no openid is linked to the card, so only
                                // the operator is told.
                                ShowConfirmAlert("退费成功，但是未找到用户微信ID，无法对其发送消息！", "zyfmanagelist.aspx");
                            }
                            #endregion
                        }
                        else
                        {
                            // sumtf differs from the request in cents, either because the top-ups
                            // could not cover it or because a partial split went uncounted.
                            ShowConfirmAlert("退费实际金额与微信需要退费金额不符，请务必致电000-00000000联系！", "zyfmanagelist.aspx");
                        }
                    }
                    else
                    {
                        // No refundable WeChat top-up since the admission date, so nothing is
                        // refunded; the refund order number stays reserved.
                        ShowConfirmAlert("没有微信充值记录，无法使用微信退费！", "zyfmanagelist.aspx");
                        return;
                    }

                }
                else
                {
                    // The YY_TFDDH insert affected no rows, so no refund is attempted.
                    ShowConfirmAlert("无法生成退费订单号，请联系管理员！", "zyfmanagelist.aspx");
                }
            }

        }


        /// <summary>
        /// 插入退款记录（对账用）
        /// </summary>
        protected bool InsertTFRecord(string tuikaundahao, string czyh, string czym, string zyh, string hzxm, string tfje, string shijituifei, string hcxh,string tkdh)
        {
            // One reconciliation row per split; tfsj is DateTime.Now formatted by the server's
            // culture, and every other value passes through SqlText.
            string insertsql = "INSERT INTO YY_ZYYJTF (tuikaundahao,czry,czxm,zyh,hzxm,tfje,shijituifei,tfsj,hcxh,tkdh) VALUES  ('" + SqlText(tuikaundahao) + "','" + SqlText(czyh) + "','" + SqlText(czym) + "','" + SqlText(zyh) + "','" + SqlText(hzxm) + "','" + SqlText(tfje) + "','" + SqlText(shijituifei) + "','" + System.DateTime.Now.ToString() + "','" + SqlText(hcxh) + "','" + SqlText(tkdh) + "' )";
            if (DbHelperSQL.ExecuteSql(insertsql) > 0)
            {

                // True only when the insert reports at least one affected row.
                return true;

            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote, so O'Brien becomes O''Brien; null is returned as null,
            // which string concatenation then treats as empty.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 发送微信消息
        /// </summary>
        /// <param name="access_token"></param>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string Send(string access_token, string postData)
        {
            // The access token goes in the query string; postData is the template-message JSON
            // built by btnSubmit_Click, and the raw reply text is returned.
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }

        /// <summary>
        /// 提交消息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string PostUrl(string url, string postData)
        {
            // The body is sent as UTF-8 bytes, and ContentLength must be the byte count, not the
            // character count, for the Chinese text to fit.
            byte[] postDatabyte = Encoding.UTF8.GetBytes(postData);
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;//微信post地址

            CookieContainer cookie = new CookieContainer();
            webrequest.CookieContainer = cookie;
            webrequest.AllowAutoRedirect = true;
            webrequest.Method = "POST";
            // The header declares a form-encoded body even though callers pass JSON text.
            webrequest.ContentType = "application/x-www-form-urlencoded";
            webrequest.ContentLength = postDatabyte.Length;
            System.IO.Stream outstream = webrequest.GetRequestStream();
            outstream.Write(postDatabyte, 0, postDatabyte.Length);
            outstream.Close();
            // GetResponse throws WebException for an error status, and nothing here catches it, so
            // it reaches the caller.
            HttpWebResponse response = webrequest.GetResponse() as HttpWebResponse;
            System.IO.Stream instream = response.GetResponseStream();
            System.IO.StreamReader sr = new System.IO.StreamReader(instream, Encoding.UTF8);
            // Reads the whole reply as UTF-8 text before closing the response.
            string content = sr.ReadToEnd();
            response.Close();
            return content;
        }

        /// <summary>
        /// Returns false on every read.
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

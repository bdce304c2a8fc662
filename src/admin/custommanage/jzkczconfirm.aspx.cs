/*
 * Runs the cashier-side confirmation step of a WeChat micropay charge, in which staff scan a
 * payer's authorization code and the page charges the amount carried in the query string.
 * Page_Load copies the query values into hidden fields on the first request, and submit_Click
 * later reads them back to call MicroPay.Run. A confirmed payment, or one confirmed by polling
 * MicroPay.Query, is written once to the local YY_JZKCZ table keyed by trade number. For the
 * card-recharge and inpatient-deposit types it is also posted as deposit rows in the HIS database.
 * The payer is then sent a WeChat template message and the browser is redirected to ZFSUCCESS.aspx
 * or ZFFAILE.aspx, while exceptions are logged through InsertSKRecord.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.Common;
using System.Data;
using SelraDex.DBUtility;
using System.Net;
using System.IO;
using System.Text;
using LitJson;
using SelraDex.WeiXinComm;
using SelraDex.Web.sytaren.jiaofeiguanli.business;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;



namespace SelraDex.Web.admin.custommanage
{
    /// <summary>
    /// Management page that takes the scanned authorization code and finishes the payment; it
    /// relies on GetWeiXinCode and GetAdminInfo from the base page for the WeChat account and the
    /// signed-in operator.
    /// </summary>
    public class jzkczconfirm : SelraDex.Web.UI.ManagePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm formkeyword;
        /// <summary>
        /// These hidden fields carry the query-string values across the postback, so submit_Click
        /// reads the card, name, phone, raw amount, pay type and charge-item type from them rather
        /// than from the URL.
        /// </summary>
        protected HiddenField hidCardno;
        protected HiddenField hidCardname;
        protected HiddenField hidLxdh;
        protected HiddenField hidCzje;
        protected HiddenField hidpaytype;
        protected HiddenField hidsfxmlx;
        /// <summary>
        /// The payer's authorization code scanned into this box is the only input that submit_Click
        /// checks for being empty before charging.
        /// </summary>
        protected TextBox auth_code;
        protected Button submit;
        /// <summary>
        /// Filled at the start of submit_Click; its real_name goes into the czxm column of each
        /// local record and its user_name into the error log.
        /// </summary>
        protected SelraDex.Model.manager admin_info;
        /// <summary>
        /// Public strings refilled from the query string on every request, postbacks included;
        /// Htmczje holds the amount already divided by 100 and is reused in the success redirect.
        /// </summary>
        public string HtmCardno = "";
        public string HtmCardname = "";
        public string Htmlxdh = "";
        public string Htmczje = "";
        public string Htmsfxmlx = "";
        /// <summary>
        /// Reads the query values on every request and seeds the hidden fields only on the first
        /// GET, so a postback keeps the values the form was first rendered with.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HtmCardno = MyCommFun.QueryString("cardno");
            HtmCardname = MyCommFun.QueryString("cardname");
            Htmlxdh = MyCommFun.QueryString("lxdh");
            Htmsfxmlx = MyCommFun.QueryString("sfxmlx");
            try
            {
                // The czje query value is divided by 100 and shown with two decimals; for example
                // czje=12345 becomes "123.45", and a missing or non-numeric value makes Convert
                // throw and falls to the catch.
                decimal czje1 = Convert.ToDecimal(MyCommFun.QueryString("czje"));
                Htmczje = (Convert.ToDecimal(MyCommFun.QueryString("czje")) / 100).ToString("0.00");
            }
            catch
            {
                // A bad amount only affects the displayed and redirected value; the hidden field
                // below still gets the raw query text.
                Htmczje = "0";
            }
            // Focus is set on each request so the scanner input lands in the code box after a
            // postback too.
            auth_code.Focus();
            // Seeding only when not a postback stops a postback from overwriting the hidden values
            // with a fresh read of the URL.
            if (!Page.IsPostBack)
            {
                hidCardno.Value = HtmCardno;
                hidCardname.Value = HtmCardname;
                hidLxdh.Value = Htmlxdh;
                // The raw, undivided amount is stored here; every later calculation divides this
                // value by 100 itself.
                hidCzje.Value = MyCommFun.QueryString("czje");
                hidsfxmlx.Value = Htmsfxmlx;
                // The entertype query value becomes the pay type that selects the charge
                // description, the database branch and the message template in submit_Click.
                hidpaytype.Value = MyCommFun.QueryString("entertype");
            }
            
        }

        /// <summary>
        /// Charges the scanned code, extracts the trade identifiers from the text result, records
        /// the payment locally and in HIS by pay type, notifies the payer and redirects; if the
        /// immediate result is not a success it polls the order up to 10 times before deciding.
        /// </summary>
        protected void submit_Click(object sender, EventArgs e)
        {
            
                // The WeChat account record supplies the account name for the type 8 description
                // and the id used for HIS queries and for the access token.
                SelraDex.Model.wx_userweixin _wx_userweixin = GetWeiXinCode();
                // Loaded before any charge so the operator's names are ready for the inserts and
                // for the exception log.
                admin_info = GetAdminInfo();
                 //获取各种参数
                 string auth_code1 = auth_code.Text;
                 //检测必填参数
                 if (string.IsNullOrEmpty(auth_code1))
                 {
                     // Without a code the handler writes an alert script and returns before any
                     // charge is attempted.
                     Response.Write("<script LANGUAGE='javascript'>alert('请输入授权码！');</script>");
                     return;
                 }
                 // Response.Redirect ends the request by throwing ThreadAbortException, so every
                 // redirect inside this block leaves through the first catch below instead of
                 // being logged as an error.
                 try
                 {

                     string msg = "";
                     // Only the description text sent to MicroPay.Run differs by pay type: type 8
                     // prefixes the account name, type 10 uses a record-copy fee text, and any
                     // other value uses the card-recharge text.
                     if (hidpaytype.Value.ToString() == "8")
                     {
                         msg = MicroPay.Run(_wx_userweixin.wxName+"微信缴费", hidCzje.Value.ToString(), auth_code1);
                     }
                     else if (hidpaytype.Value.ToString() == "10")
                     {
                         msg = MicroPay.Run("示例医疗机构病历复印费用", hidCzje.Value.ToString(), auth_code1);
                     }
                     else {
                         msg = MicroPay.Run("示例医疗机构就诊卡充值", hidCzje.Value.ToString(), auth_code1);
                     }
                     // A result without out_trade_no goes straight to the failure page with the
                     // whole result text as the exception parameter.
                     if (msg.Contains("out_trade_no"))
                     {
                         // The result is read as key=value segments ended by "<br>"; for
                         // "...out_trade_no=ABC<br>..." the three steps yield
                         // "out_trade_no=ABC<br>...", then "out_trade_no=ABC", then "ABC".
                         string out_trade_no = msg.Substring(msg.IndexOf("out_trade_no"));
                         out_trade_no = out_trade_no.Substring(0, out_trade_no.IndexOf("<br>"));
                         out_trade_no = out_trade_no.Substring(out_trade_no.IndexOf("=") + 1);


                         // Same extraction for transaction_id; if the key or a following "<br>" is
                         // absent, Substring gets -1 and throws, which the general catch logs.
                         string transaction_id = msg.Substring(msg.IndexOf("transaction_id"));
                         transaction_id = transaction_id.Substring(0, transaction_id.IndexOf("<br>"));
                         transaction_id = transaction_id.Substring(transaction_id.IndexOf("=") + 1);

                         // The payer's openid found here is stored in the local record and
                         // addresses the template message.
                         string openid = msg.Substring(msg.IndexOf("openid"));
                         openid = openid.Substring(0, openid.IndexOf("<br>"));
                         openid = openid.Substring(openid.IndexOf("=") + 1);

                         // Both result_code and return_code must be SUCCESS to record the payment
                         // now; anything else falls to the polling loop below.
                         if (msg.Contains("result_code=SUCCESS") && msg.Contains("return_code=SUCCESS"))
                         {
                             // Looking up the trade number first makes the handler repeatable: if
                             // a row already exists, nothing is inserted again and the user is
                             // only redirected to success.
                             string strihoulei = "SELECT id,tradeno,cardno,cardname,totalje,flag,remark,createdate,issender  FROM YY_JZKCZ  where tradeno='" + SqlStr(out_trade_no) + "' ";
                             DataTable dt1 = DbHelperSQL.Query(strihoulei).Tables[0];
                             if (dt1.Rows.Count == 0)
                             {
                                 // Type 7 records a card recharge with flag 6 locally and then
                                 // raises the patient's outpatient deposit balance in HIS.
                                 if (hidpaytype.Value.ToString() == "7")//缴费记录已插入，此接口用于支持多调用
                                 {
                                     //插入门诊充值记录
                                     string strInsertTable = @"INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('" + SqlStr(out_trade_no) + "','" + SqlStr(hidCardno.Value.ToString()) + "','" + SqlStr(hidCardname.Value.ToString()) + "','" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "','6','刷卡支付就诊卡充值，财付通订单号：" + SqlStr(transaction_id) + "','" + System.DateTime.Now.ToString() + "','" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "','" + SqlStr(openid) + "','" + SqlStr(admin_info.real_name) + "')";
                                     // HIS is touched only when the local insert reports at least
                                     // one affected row.
                                     if (DbHelperSQL.ExecuteSql(strInsertTable) > 0)
                                     {
                                         // Re-reading by trade number obtains the new row's id,
                                         // which becomes the sjh link on the HIS deposit row and
                                         // the key for its duplicate check.
                                         string strInsert = "SELECT     id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender FROM         YY_JZKCZ where tradeno='" + SqlStr(out_trade_no) + "'";
                                         DataTable dt = DbHelperSQL.Query(strInsert).Tables[0];

                                         // The HIS patient is found by card number and the first
                                         // row's patid is used; no matching row makes Rows[0]
                                         // throw, and the exception is logged after the local row
                                         // is already saved.
                                         string strSql = "select * from SF_BRXXK(nolock)   where cardno = '" + SqlStr(hidCardno.Value.ToString()) + "'";
                                         DataTable dtmm = DbHelperSQL.QueryHIS(strSql, _wx_userweixin.id, "HIS").Tables[0];

                                         // Only the first active account row (jlzt = 0) is used,
                                         // for its xh and its current yjye balance.
                                         string strZy = " select  xh,yjye from YY_JZBRK(nolock) where patid= " + dtmm.Rows[0]["patid"].ToString() + " and jlzt = 0 ";
                                         DataTable dtZy = DbHelperSQL.QueryHIS(strZy, _wx_userweixin.id, "HIS").Tables[0];

                                         // New balance is the current yjye plus the amount in
                                         // yuan; for example yjye 50.00 with czje 10000 gives
                                         // 50.00 + 100 = 150.00, and with no account row it is
                                         // just the amount.
                                         decimal jzyjz = (dtZy.Rows.Count > 0 ? Convert.ToDecimal(dtZy.Rows[0]["yjye"].ToString()) : 0) + Convert.ToDecimal(hidCzje.Value.ToString()) / 100;

                                         if (dtZy.Rows.Count > 0)
                                         {
                                             // Skipping the insert when a '微信支付充入' row with this
                                             // sjh already exists keeps one HIS deposit per local
                                             // record even if the handler runs twice.
                                             String strBR = "select * from  YY_JZBRYJK where memo='微信支付充入' and sjh='" + dt.Rows[0]["id"].ToString().Trim() + "'";
                                             DataTable dts = DbHelperSQL.QueryHIS(strBR, _wx_userweixin.id, "HIS").Tables[0];

                                             if (dts.Rows.Count == 0)
                                             {
                                                 // The deposit row stores the amount in jje and the
                                                 // post-charge balance in yje; the lrrq expression
                                                 // joins style 112 (yyyymmdd) and style 8 (hh:mi:ss)
                                                 // into a 16-character timestamp.
                                                 string depositSql = @"insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  
   zffs,khyh,zph,czlb,hcxh,jlzt,memo,sjh,lybz,yytxh)                  
  values(0,0,'" + dtZy.Rows[0]["xh"].ToString() + "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ," + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + ",0," + jzyjz + ",'1','',0,'0',null,0,'微信支付充入','" + dt.Rows[0]["id"].ToString() + "','4',0) ";

                                                 // The account update and the payment detail follow
                                                 // only when the deposit row was inserted, so a
                                                 // failed insert leaves the balance unchanged.
                                                 if (DbHelperSQL.ExecuteSqlHIS(depositSql, _wx_userweixin.id) > 0)
                                                 {
                                                     // Both the cumulative total yjlj and the balance
                                                     // yjye grow by the same amount, matching the yje
                                                     // already written to the deposit row.
                                                     string strUpdate = "update YY_JZBRK set yjlj=yjlj+" + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + ",yjye=yjye+" + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + "   where xh =  '" + dtZy.Rows[0]["xh"].ToString() + "' ";
                                                     if (DbHelperSQL.ExecuteSqlHIS(strUpdate, _wx_userweixin.id) > 0)
                                                     {
                                                         // The serial number is a 14-digit local timestamp
                                                         // followed by the last group of a new GUID, 12 hex
                                                         // characters, 26 characters in all, and it fills
                                                         // both jslsh and zflsh.
                                                         string format = "{0}{1}";
                                                         string now = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                         string guid = Guid.NewGuid().ToString();
                                                         var serialNo = string.Format(format, now, guid.Split('-')[4]);
                                                         // The payment detail links to the account by its xh
                                                         // (mzyjxh) and records the amount with paytype 2 and
                                                         // zflb 0.
                                                         string detailK3 = @"insert into YY_PAYDETAILK(patid,jslsh,zflsh,zflb,mzyjxh,jssjh,zyyjxh,zyjsxh,paytype,paymoney,begintime,endtime,czyh,zfzt,jlzt,yxh,ipdz,wkdz,yyxh)      
  values('" + dtmm.Rows[0]["patid"].ToString() + "','" + serialNo + "','" + serialNo + "',0,'" + dtZy.Rows[0]["xh"].ToString() + "',0,0,0,2," + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + ",convert(char(8),getdate(),112)+convert(char(8),getdate(),8),'','888888',1,0,0,'','',0) ";
                                                         // The affected-row count of this last insert is not
                                                         // checked.
                                                         DbHelperSQL.ExecuteSqlHIS(detailK3, _wx_userweixin.id);
                                                     }
                                                 }
                                             }
                                         }


                                     }
                                 }
                                 // Type 8 records an inpatient deposit with flag 7 locally and,
                                 // when the patient has an open settlement row, adds a row to the
                                 // inpatient deposit table in HIS.
                                 if (hidpaytype.Value.ToString() == "8")//记录已插入，此接口用于支持多次调用
                                 {
                                     //插入住院费用(住院预缴金只针对医保病人住院，只有办了出院登记才会结算)
                                     string strInsertTable = @"INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('" + SqlStr(out_trade_no) + "','" + SqlStr(hidCardno.Value.ToString()) + "','" + SqlStr(hidCardname.Value.ToString()) + "','" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "','7','刷卡支付住院预交金，财付通订单号：" + SqlStr(transaction_id) + "','" + System.DateTime.Now.ToString() + "','" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "','" + SqlStr(openid) + "','" + SqlStr(admin_info.real_name) + "')";
                                     // As for type 7, HIS work depends on the local insert
                                     // succeeding and on the id re-read right after it.
                                     if (DbHelperSQL.ExecuteSql(strInsertTable) > 0)
                                     {
                                         string strInsert = "SELECT     id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender FROM         YY_JZKCZ where tradeno='" + SqlStr(out_trade_no) + "'";
                                         DataTable dt = DbHelperSQL.Query(strInsert).Tables[0];
                                         //插入门诊住院预缴款
                                         string skzyresourcesql = "select * from ZY_BRSYK(nolock)   where blh = '" + SqlStr(hidCardno.Value.ToString()) + "' and brzt in ('0','1','2')";
                                         // The inpatient stay is looked up by blh equal to the
                                         // card number with brzt 0, 1 or 2, and only the first
                                         // row's syxh and patid are used.
                                         DataTable dtzy = DbHelperSQL.QueryHIS(skzyresourcesql, _wx_userweixin.id, "HIS").Tables[0];
                                         if (dtzy.Rows.Count > 0)
                                         {
                                             //查询病人
                                             string skzysql = "select * from ZY_BRJSK(nolock) where syxh=" + dtzy.Rows[0]["syxh"].ToString() + " and jszt=0 and ybjszt in (0,1) and jlzt=0 ";
                                             // A deposit is added only when a settlement row with
                                             // jszt 0, ybjszt 0 or 1 and jlzt 0 exists for the
                                             // stay; its xh becomes the new deposit's jsxh.
                                             DataTable dtjs = DbHelperSQL.QueryHIS(skzysql, _wx_userweixin.id, "HIS").Tables[0];
                                             if (dtjs.Rows.Count > 0)//成功结算的病人不能再交预交金
                                             {
                                                 //结算病人已经病人交余额
                                                 string skzysqlyu = "select yje from ZYB_BRYJK(nolock) where syxh=" + dtzy.Rows[0]["syxh"].ToString() + " order by xh desc";
                                                 // Ordering by xh descending makes the first row the
                                                 // latest deposit, and its yje is taken as the
                                                 // running balance.
                                                 DataTable lastDeposit = DbHelperSQL.QueryHIS(skzysqlyu, _wx_userweixin.id, "HIS").Tables[0];
                                                 // With no earlier deposit the balance starts at
                                                 // zero, so the first deposit's yje equals the amount
                                                 // paid.
                                                 decimal depositBalance = 0;
                                                 if (lastDeposit.Rows.Count > 0)
                                                 {
                                                     depositBalance = Convert.ToDecimal(lastDeposit.Rows[0][0].ToString());
                                                 }
                                                 // The deposit is written only if the resulting
                                                 // balance is positive; for example a balance of 200
                                                 // plus 50 gives 250 and is written, while -80 plus
                                                 // 50 gives -30 and nothing is inserted in HIS,
                                                 // though the local row and the message still go
                                                 // through.
                                                 if ((depositBalance + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100)) > 0)
                                                 {
                                                     // The post-payment balance stored in yje, which is
                                                     // the same sum already tested.
                                                     decimal jidsy = depositBalance + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100); //计算交后结余

                                                     // The duplicate check uses memo '微信收金额' and memo2
                                                     // equal to the local record id, which the insert
                                                     // below writes into those same columns.
                                                     String strBR = "select * from ZYB_BRYJK where memo='微信收金额' and memo2='" + dt.Rows[0]["id"].ToString().Trim() + "'";

                                                     DataTable dts = DbHelperSQL.QueryHIS(strBR, _wx_userweixin.id, "HIS").Tables[0];

                                                     // Only a missing matching row leads to an insert, so
                                                     // a repeated run adds no second deposit.
                                                     if (dts.Rows.Count == 0)
                                                     {

                                                         // The inpatient deposit uses operator code 55555,
                                                         // the stay's syxh, the settlement xh as jsxh and the
                                                         // local id in memo2.
                                                         skzysql = @"insert ZYB_BRYJK(fpjxh,fph,syxh,czyh,czym,lrrq,jje,dje,yje,  
  zffs,khyh,zph,czlb,jsxh,hcxh,jlzt,jszt,memo,zpdw,ncs ,ylksqxh,ylkzxlsh,ylcardno,jzbrkxh,memo2,bdyhklsh,zpzh,yjjclb)  
  values(0,0,'" + dtzy.Rows[0]["syxh"].ToString() + "','55555','微信住院',convert(char(8),getdate(),112)+convert(char(8),getdate(),8)," + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + ",0," + jidsy + ",'1','','','0','" + dtjs.Rows[0]["xh"].ToString() + "',null,0,0,'微信收金额','',0,'','','',0,'" + dt.Rows[0]["id"].ToString() + "','','',0)";
                                                         // The payment detail is written only after the
                                                         // deposit row is inserted.
                                                         if (DbHelperSQL.ExecuteSqlHIS(skzysql, _wx_userweixin.id) > 0)
                                                         {
                                                             // Same 26-character timestamp-plus-GUID serial as in
                                                             // the type 7 branch, here with zflb 2 and no account
                                                             // xh.
                                                             string strDetailK = "{0}{1}";
                                                             string strDetailKnow = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                             string strDetailKben = Guid.NewGuid().ToString();
                                                             var strslcodeE = string.Format(strDetailK, strDetailKnow, strDetailKben.Split('-')[4]);
                                                             string detailK = @"insert into YY_PAYDETAILK(patid,jslsh,zflsh,zflb,mzyjxh,jssjh,zyyjxh,zyjsxh,paytype,paymoney,begintime,endtime,czyh,zfzt,jlzt,yxh,ipdz,wkdz,yyxh)      
  values('" + dtzy.Rows[0]["patid"].ToString() + "','" + strslcodeE + "','" + strslcodeE + "',2,0,'',0,0,2," + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + ",convert(char(8),getdate(),112)+convert(char(8),getdate(),8),'','888888',1,0,0,'','',0) ";
                                                             // As in type 7, the detail insert's result is
                                                             // ignored.
                                                             DbHelperSQL.ExecuteSqlHIS(detailK, _wx_userweixin.id);
                                                         }
                                                     }
                                                 }


                                             }
                                         }
                                     }
                                 }

                                 // Type 10 only stores a local record with flag 10 and the
                                 // charge-item type sfxmlx; it makes no HIS writes.
                                 if (hidpaytype.Value.ToString() == "10")
                                 {
                                     //插入病历复印费用id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender
                                     string strInsertTable = @"INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm,sfxmlx)      VALUES  ('" + SqlStr(out_trade_no) + "','" + SqlStr(hidCardno.Value.ToString()) + "','" + SqlStr(hidCardname.Value.ToString()) + "','" + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + "','10','微信刷卡支付：" + SqlStr(transaction_id) + "','" + System.DateTime.Now.ToString() + "','" + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + "','" + SqlStr(openid) + "','" + SqlStr(admin_info.real_name) + "','" + SqlStr(hidsfxmlx.Value.ToString()) + "')";
                                     // The insert result does not change what follows; the
                                     // notification and redirect run either way.
                                     if (DbHelperSQL.ExecuteSql(strInsertTable) > 0)
                                     {
                                     }
                                 }


                                 //微信推送缴费消息

                                 string message = "1";
                                 // The notification is sent for every new trade, whether or not
                                 // the HIS steps ran or succeeded.
                                 string exception = "";
                                 // The access token for the account id is fetched each time; the
                                 // error text it returns is not used afterwards.
                                 WeiXinCRMComm wc = new WeiXinCRMComm();
                                 string error = string.Empty;
                                 // Send puts this token in the URL of the template-send call.
                                 string access_token = wc.getAccessToken(_wx_userweixin.id, out error);
                                 StringBuilder sb = new StringBuilder();
                                     // Each pay type builds its own JSON by string concatenation;
                                     // the card name, card number and amount go in as they are,
                                     // with no escaping of quotes.
                                     if (hidpaytype.Value.ToString() == "7")
                                     {
                                         sb.Append("{\"touser\":\"" + openid + "\",");
                                         sb.Append("\"template_id\":\"YOUR_CARD_RECHARGE_TEMPLATE_ID\",");
                                         sb.Append("\"url\":\"\",");
                                         sb.Append("\"topcolor\":\"#FF0000\",");
                                         sb.Append("\"data\":{");
                                         sb.Append("\"first\":{\"value\":\"您已经刷卡支付完成一笔就诊卡充值，支付信息如下：\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword1\":{\"value\":\"" + hidCardname.Value.ToString() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword2\":{\"value\":\"就诊卡\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword3\":{\"value\":\"" + hidCardno.Value.ToString() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword4\":{\"value\":\"" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "元\",\"color\":\"#173177\"},");
                                         sb.Append("\"remark\":{\"value\":\"您的就诊卡费用已经到账，可持就诊卡直接就诊、取药等。\\n 就诊卡在线退费步骤如下：\\n①请先关注示例医疗机构公众号(扫描二维码等方式关注)。\\n ②选择预约咨讯-->个人中心(绑定就诊卡)\\n②选择费用管理-->就诊卡退费。【示例医疗机构】\",\"color\":\"#FF0000\"}}}");
                                     }
                                     // The inpatient template adds the payment time and the trade
                                     // number to the fields used for type 7.
                                     if (hidpaytype.Value.ToString() == "8")
                                     {
                                         sb.Append("{\"touser\":\"" + openid + "\",");
                                         sb.Append("\"template_id\":\"YOUR_INPATIENT_DEPOSIT_TEMPLATE_ID\",");
                                         sb.Append("\"url\":\"\",");
                                         sb.Append("\"topcolor\":\"#FF0000\",");
                                         sb.Append("\"data\":{");
                                         sb.Append("\"first\":{\"value\":\"您已经刷卡支付完成一笔住院预缴款，支付信息如下：\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword1\":{\"value\":\"" + hidCardname.Value.ToString() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword2\":{\"value\":\"" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "元\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword3\":{\"value\":\"" + DateTime.Now.ToString() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword4\":{\"value\":\"" + hidCardno.Value.ToString() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword5\":{\"value\":\"" + out_trade_no + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"remark\":{\"value\":\"住院预交金已经到账，出院时直接到住院处窗口办理出院费用结算。\\n祝早日康复！\",\"color\":\"#173177\"}}}");
                                     }
                                     // The type 10 template uses Chinese field keys and fills the
                                     // card-number field from the lxdh hidden value.
                                     if (hidpaytype.Value.ToString() == "10")
                                     {
                                         sb.Append("{\"touser\":\"" + openid + "\",");
                                         sb.Append("\"template_id\":\"YOUR_PAYMENT_SUCCESS_TEMPLATE_ID\",");
                                         sb.Append("\"url\":\"\",");
                                         sb.Append("\"topcolor\":\"#FF0000\",");
                                         sb.Append("\"data\":{");
                                         sb.Append("\"first\":{\"value\":\"你好，你已微信支付成功！，支付信息如下：\",\"color\":\"#173177\"},");
                                         sb.Append("\"姓名\":{\"value\":\"" + hidCardname.Value.ToString() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"卡号\":{\"value\":\"" + hidLxdh.Value.ToString() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"金额\":{\"value\":\"" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"收费单\":{\"value\":\"" + out_trade_no + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"remark\":{\"value\":\"该通知为支付凭证请妥善保管！\",\"color\":\"#173177\"}}}");
                                     }
                                     // For a pay type outside 7, 8 and 10 no branch appends
                                     // anything, so the builder stays empty.
                                     string jfcgstr = sb.ToString();
                                     // The reply from the WeChat endpoint is kept in a variable
                                     // but never inspected.
                                     string res = Send(access_token, jfcgstr);
                                 // The success page gets the formatted yuan amount from Htmczje,
                                 // not the raw hidden value; values are appended to the query
                                 // string unencoded.
                                 string str = "ZFSUCCESS.aspx?cardno=" + hidCardno.Value.ToString() + "&cardname=" + hidCardname.Value.ToString() + "&lxdh=" + hidLxdh.Value.ToString() + "&czje=" + Htmczje + "&entertype=" + hidpaytype.Value.ToString();
                                 // This redirect ends the request through ThreadAbortException,
                                 // which the catch below rethrows.
                                 Response.Redirect(str);
             

                             }
                             else//订单已记录
                             {
                                 // An already-recorded trade goes to the same success page without
                                 // any insert or notification.
                                 Response.Redirect("ZFSUCCESS.aspx?cardno=" + hidCardno.Value.ToString() + "&cardname=" + hidCardname.Value.ToString() + "&lxdh=" + hidLxdh.Value.ToString() + "&czje=" + Htmczje + "&entertype=" + hidpaytype.Value.ToString());
                             }
                         }
                         else
                         {
                             // Polls the order when the immediate result was not a success; the
                             // post-decrement test runs the body with tryAgain values 9 down to 0,
                             // so exactly 10 queries.
                             int tryAgain = 10;
                             while (tryAgain-- > 0)
                             {
                                 int state = 0;
                                 // The state out value decides the branch: 2 retries, 1 is handled
                                 // as a completed payment, and any other value is treated as a
                                 // failure.
                                 WxPayData result = MicroPay.Query(out_trade_no, out state);
                                 // On a retry state the loop sleeps 2 seconds before the next
                                 // query, so up to nine sleeps, about 18 seconds plus query time,
                                 // pass before giving up.
                                 if (state == 2)
                                 {
                                     // On the tenth query tryAgain is already 0, so the failure
                                     // redirect fires before any further sleep.
                                     if (tryAgain == 0)//查询 10 次仍无支付结果
                                     {
                                         // The exception parameter carries result.ToPrintStr() as
                                         // it is, without URL encoding.
                                         Response.Redirect("ZFFAILE.aspx?exception=" + result.ToPrintStr() + "&entertype=" + hidpaytype.Value.ToString());
                                     }
                                     //查询订单API存在异常，继续重新查询
                                     System.Threading.Thread.Sleep(2000);
                                     // Continue goes back to the loop test, which decrements the
                                     // counter again.
                                     continue;
                                 }
                                 else if (state == 1)
                                 {
                                     // The direct-result text is not reparsed here; transaction_id
                                     // and openid are taken from the query result, which GetValue
                                     // must supply, or ToString on a null throws and the error is
                                     // logged.
                                     transaction_id = result.GetValue("transaction_id").ToString();
                                     openid = result.GetValue("openid").ToString();
                                     //查询交易成功，交易完毕
                                     string strihoulei = "SELECT id,tradeno,cardno,cardname,totalje,flag,remark,createdate,issender  FROM YY_JZKCZ  where tradeno='" + SqlStr(out_trade_no) + "' ";
                                     // From here on the branch follows the same duplicate check,
                                     // typed inserts, HIS postings, notification and redirect as
                                     // the direct success path above, so changes to one must be
                                     // made to both.
                                     DataTable dt1 = DbHelperSQL.Query(strihoulei).Tables[0];
                                     if (dt1.Rows.Count == 0)
                                     {
                                         // Same card-recharge posting as the direct path: local
                                         // flag 6, HIS deposit row, account balance update and
                                         // payment detail.
                                         if (hidpaytype.Value.ToString() == "7")//缴费记录已插入，此接口用于支持多调用
                                         {
                                             //插入门诊充值记录
                                             string strInsertTable = @"INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('" + SqlStr(out_trade_no) + "','" + SqlStr(hidCardno.Value.ToString()) + "','" + SqlStr(hidCardname.Value.ToString()) + "','" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "','6','刷卡支付就诊卡充值，财付通订单号：" + SqlStr(transaction_id) + "','" + System.DateTime.Now.ToString() + "','" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "','" + SqlStr(openid) + "','" + SqlStr(admin_info.real_name) + "')";
                                             if (DbHelperSQL.ExecuteSql(strInsertTable) > 0)
                                             {
                                                 string strInsert = "SELECT     id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender FROM         YY_JZKCZ where tradeno='" + SqlStr(out_trade_no) + "'";
                                                 DataTable dt = DbHelperSQL.Query(strInsert).Tables[0];

                                                 string strSql = "select * from SF_BRXXK(nolock)   where cardno = '" + SqlStr(hidCardno.Value.ToString()) + "'";
                                                 DataTable dtmm = DbHelperSQL.QueryHIS(strSql, _wx_userweixin.id, "HIS").Tables[0];

                                                 string strZy = " select  xh,yjye from YY_JZBRK(nolock) where patid= " + dtmm.Rows[0]["patid"].ToString() + " and jlzt = 0 ";
                                                 DataTable dtZy = DbHelperSQL.QueryHIS(strZy, _wx_userweixin.id, "HIS").Tables[0];

                                                 decimal jzyjz = (dtZy.Rows.Count > 0 ? Convert.ToDecimal(dtZy.Rows[0]["yjye"].ToString()) : 0) + Convert.ToDecimal(hidCzje.Value.ToString()) / 100;

                                                 if (dtZy.Rows.Count > 0)
                                                 {
                                                     String strBR = "select * from  YY_JZBRYJK where memo='微信支付充入' and sjh='" + dt.Rows[0]["id"].ToString().Trim() + "'";
                                                     DataTable dts = DbHelperSQL.QueryHIS(strBR, _wx_userweixin.id, "HIS").Tables[0];

                                                     if (dts.Rows.Count == 0)
                                                     {
                                                         string depositSql = @"insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  
   zffs,khyh,zph,czlb,hcxh,jlzt,memo,sjh,lybz,yytxh)                  
  values(0,0,'" + dtZy.Rows[0]["xh"].ToString() + "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ," + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + ",0," + jzyjz + ",'1','',0,'0',null,0,'微信支付充入','" + dt.Rows[0]["id"].ToString() + "','4',0) ";

                                                         if (DbHelperSQL.ExecuteSqlHIS(depositSql, _wx_userweixin.id) > 0)
                                                         {
                                                             string strUpdate = "update YY_JZBRK set yjlj=yjlj+" + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + ",yjye=yjye+" + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + "   where xh =  '" + dtZy.Rows[0]["xh"].ToString() + "' ";
                                                             if (DbHelperSQL.ExecuteSqlHIS(strUpdate, _wx_userweixin.id) > 0)
                                                             {
                                                                 string format = "{0}{1}";
                                                                 string now = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                                 string guid = Guid.NewGuid().ToString();
                                                                 var serialNo = string.Format(format, now, guid.Split('-')[4]);
                                                                 string detailK3 = @"insert into YY_PAYDETAILK(patid,jslsh,zflsh,zflb,mzyjxh,jssjh,zyyjxh,zyjsxh,paytype,paymoney,begintime,endtime,czyh,zfzt,jlzt,yxh,ipdz,wkdz,yyxh)      
  values('" + dtmm.Rows[0]["patid"].ToString() + "','" + serialNo + "','" + serialNo + "',0,'" + dtZy.Rows[0]["xh"].ToString() + "',0,0,0,2," + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + ",convert(char(8),getdate(),112)+convert(char(8),getdate(),8),'','888888',1,0,0,'','',0) ";
                                                                 DbHelperSQL.ExecuteSqlHIS(detailK3, _wx_userweixin.id);
                                                             }
                                                         }
                                                     }
                                                 }


                                             }
                                         }
                                         // Same inpatient deposit posting as the direct path:
                                         // local flag 7 and, with an open settlement row and a
                                         // positive resulting balance, a HIS deposit and detail.
                                         if (hidpaytype.Value.ToString() == "8")//记录已插入，此接口用于支持多次调用
                                         {
                                             //插入住院费用(住院预缴金只针对医保病人住院，只有办了出院登记才会结算)
                                             string strInsertTable = @"INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('" + SqlStr(out_trade_no) + "','" + SqlStr(hidCardno.Value.ToString()) + "','" + SqlStr(hidCardname.Value.ToString()) + "','" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "','7','刷卡支付住院预交金，财付通订单号：" + SqlStr(transaction_id) + "','" + System.DateTime.Now.ToString() + "','" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "','" + SqlStr(openid) + "','" + SqlStr(admin_info.real_name) + "')";
                                             if (DbHelperSQL.ExecuteSql(strInsertTable) > 0)
                                             {
                                                 string strInsert = "SELECT     id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender FROM         YY_JZKCZ where tradeno='" + SqlStr(out_trade_no) + "'";
                                                 DataTable dt = DbHelperSQL.Query(strInsert).Tables[0];
                                                 //插入门诊住院预缴款
                                                 string skzyresourcesql = "select * from ZY_BRSYK(nolock)   where blh = '" + SqlStr(hidCardno.Value.ToString()) + "' and brzt in ('0','1','2')";
                                                 DataTable dtzy = DbHelperSQL.QueryHIS(skzyresourcesql, _wx_userweixin.id, "HIS").Tables[0];
                                                 if (dtzy.Rows.Count > 0)
                                                 {
                                                     //查询病人
                                                     string skzysql = "select * from ZY_BRJSK(nolock) where syxh=" + dtzy.Rows[0]["syxh"].ToString() + " and jszt=0 and ybjszt in (0,1) and jlzt=0 ";
                                                     DataTable dtjs = DbHelperSQL.QueryHIS(skzysql, _wx_userweixin.id, "HIS").Tables[0];
                                                     if (dtjs.Rows.Count > 0)//成功结算的病人不能再交预交金
                                                     {
                                                         //结算病人已经病人交余额
                                                         string skzysqlyu = "select yje from ZYB_BRYJK(nolock) where syxh=" + dtzy.Rows[0]["syxh"].ToString() + " order by xh desc";
                                                         DataTable lastDeposit = DbHelperSQL.QueryHIS(skzysqlyu, _wx_userweixin.id, "HIS").Tables[0];
                                                         decimal depositBalance = 0;
                                                         if (lastDeposit.Rows.Count > 0)
                                                         {
                                                             depositBalance = Convert.ToDecimal(lastDeposit.Rows[0][0].ToString());
                                                         }
                                                         if ((depositBalance + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100)) > 0)
                                                         {
                                                             decimal jidsy = depositBalance + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100); //计算交后结余

                                                             String strBR = "select * from ZYB_BRYJK where memo='微信收金额' and memo2='" + dt.Rows[0]["id"].ToString().Trim() + "'";

                                                             DataTable dts = DbHelperSQL.QueryHIS(strBR, _wx_userweixin.id, "HIS").Tables[0];

                                                             if (dts.Rows.Count == 0)
                                                             {

                                                                 skzysql = @"insert ZYB_BRYJK(fpjxh,fph,syxh,czyh,czym,lrrq,jje,dje,yje,  
  zffs,khyh,zph,czlb,jsxh,hcxh,jlzt,jszt,memo,zpdw,ncs ,ylksqxh,ylkzxlsh,ylcardno,jzbrkxh,memo2,bdyhklsh,zpzh,yjjclb)  
  values(0,0,'" + dtzy.Rows[0]["syxh"].ToString() + "','55555','微信住院',convert(char(8),getdate(),112)+convert(char(8),getdate(),8)," + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + ",0," + jidsy + ",'1','','','0','" + dtjs.Rows[0]["xh"].ToString() + "',null,0,0,'微信收金额','',0,'','','',0,'" + dt.Rows[0]["id"].ToString() + "','','',0)";
                                                                 if (DbHelperSQL.ExecuteSqlHIS(skzysql, _wx_userweixin.id) > 0)
                                                                 {
                                                                     string strDetailK = "{0}{1}";
                                                                     string strDetailKnow = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                                     string strDetailKben = Guid.NewGuid().ToString();
                                                                     var strslcodeE = string.Format(strDetailK, strDetailKnow, strDetailKben.Split('-')[4]);
                                                                     string detailK = @"insert into YY_PAYDETAILK(patid,jslsh,zflsh,zflb,mzyjxh,jssjh,zyyjxh,zyjsxh,paytype,paymoney,begintime,endtime,czyh,zfzt,jlzt,yxh,ipdz,wkdz,yyxh)      
  values('" + dtzy.Rows[0]["patid"].ToString() + "','" + strslcodeE + "','" + strslcodeE + "',2,0,'',0,0,2," + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + ",convert(char(8),getdate(),112)+convert(char(8),getdate(),8),'','888888',1,0,0,'','',0) ";
                                                                     DbHelperSQL.ExecuteSqlHIS(detailK, _wx_userweixin.id);
                                                                 }
                                                             }
                                                         }


                                                     }
                                                 }
                                             }
                                         }

                                         // Same local-only record with flag 10 and sfxmlx as the
                                         // direct path.
                                         if (hidpaytype.Value.ToString() == "10")
                                         {
                                             //插入病历复印费用id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender
                                             string strInsertTable = @"INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm,sfxmlx)      VALUES  ('" + SqlStr(out_trade_no) + "','" + SqlStr(hidCardno.Value.ToString()) + "','" + SqlStr(hidCardname.Value.ToString()) + "','" + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + "','10','微信刷卡支付：" + SqlStr(transaction_id) + "','" + System.DateTime.Now.ToString() + "','" + Convert.ToDecimal(hidCzje.Value.ToString()) / 100 + "','" + SqlStr(openid) + "','" + SqlStr(admin_info.real_name) + "','" + SqlStr(hidsfxmlx.Value.ToString()) + "')";
                                             if (DbHelperSQL.ExecuteSql(strInsertTable) > 0)
                                             {
                                             }
                                         }


                                         //微信推送缴费消息

                                         string message = "1";
                                         string exception = "";
                                         WeiXinCRMComm wc = new WeiXinCRMComm();
                                         string error = string.Empty;
                                         // A new token is requested here as well, because the
                                         // direct path's locals are in a different scope.
                                         string access_token = wc.getAccessToken(_wx_userweixin.id, out error);
                                         StringBuilder sb = new StringBuilder();

                                         if (hidpaytype.Value.ToString() == "7")
                                         {
                                             sb.Append("{\"touser\":\"" + openid + "\",");
                                             sb.Append("\"template_id\":\"YOUR_CARD_RECHARGE_TEMPLATE_ID\",");
                                             sb.Append("\"url\":\"\",");
                                             sb.Append("\"topcolor\":\"#FF0000\",");
                                             sb.Append("\"data\":{");
                                             sb.Append("\"first\":{\"value\":\"您已经刷卡支付完成一笔就诊卡充值，支付信息如下：\",\"color\":\"#173177\"},");
                                             sb.Append("\"keyword1\":{\"value\":\"" + hidCardname.Value.ToString() + "\",\"color\":\"#173177\"},");
                                             sb.Append("\"keyword2\":{\"value\":\"就诊卡\",\"color\":\"#173177\"},");
                                             sb.Append("\"keyword3\":{\"value\":\"" + hidCardno.Value.ToString() + "\",\"color\":\"#173177\"},");
                                             sb.Append("\"keyword4\":{\"value\":\"" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "元\",\"color\":\"#173177\"},");
                                             sb.Append("\"remark\":{\"value\":\"您的就诊卡费用已经到账，可持就诊卡直接就诊、取药等。\\n 就诊卡在线退费步骤如下：\\n①请先关注示例医疗机构公众号(扫描二维码等方式关注)。\\n ②选择预约咨讯-->个人中心(绑定就诊卡)\\n②选择费用管理-->就诊卡退费。【示例医疗机构】\",\"color\":\"#FF0000\"}}}");
                                         }
                                         if (hidpaytype.Value.ToString() == "8")
                                         {
                                             sb.Append("{\"touser\":\"" + openid + "\",");
                                             sb.Append("\"template_id\":\"YOUR_INPATIENT_DEPOSIT_TEMPLATE_ID\",");
                                             sb.Append("\"url\":\"\",");
                                             sb.Append("\"topcolor\":\"#FF0000\",");
                                             sb.Append("\"data\":{");
                                             sb.Append("\"first\":{\"value\":\"您已经刷卡支付完成一笔住院预缴款，支付信息如下：\",\"color\":\"#173177\"},");
                                             sb.Append("\"keyword1\":{\"value\":\"" + hidCardname.Value.ToString() + "\",\"color\":\"#173177\"},");
                                             sb.Append("\"keyword2\":{\"value\":\"" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "元\",\"color\":\"#173177\"},");
                                             sb.Append("\"keyword3\":{\"value\":\"" + DateTime.Now.ToString() + "\",\"color\":\"#173177\"},");
                                             sb.Append("\"keyword4\":{\"value\":\"" + hidCardno.Value.ToString() + "\",\"color\":\"#173177\"},");
                                             sb.Append("\"keyword5\":{\"value\":\"" + out_trade_no + "\",\"color\":\"#173177\"},");
                                             sb.Append("\"remark\":{\"value\":\"住院预交金已经到账，出院时直接到住院处窗口办理出院费用结算。\\n祝早日康复！\",\"color\":\"#173177\"}}}");
                                         }
                                         if (hidpaytype.Value.ToString() == "10")
                                         {
                                             sb.Append("{\"touser\":\"" + openid + "\",");
                                             sb.Append("\"template_id\":\"YOUR_PAYMENT_SUCCESS_TEMPLATE_ID\",");
                                             sb.Append("\"url\":\"\",");
                                             sb.Append("\"topcolor\":\"#FF0000\",");
                                             sb.Append("\"data\":{");
                                             sb.Append("\"first\":{\"value\":\"你好，你已微信支付成功！，支付信息如下：\",\"color\":\"#173177\"},");
                                             sb.Append("\"姓名\":{\"value\":\"" + hidCardname.Value.ToString() + "\",\"color\":\"#173177\"},");
                                             sb.Append("\"卡号\":{\"value\":\"" + hidLxdh.Value.ToString() + "\",\"color\":\"#173177\"},");
                                             sb.Append("\"金额\":{\"value\":\"" + (Convert.ToDecimal(hidCzje.Value.ToString()) / 100).ToString() + "\",\"color\":\"#173177\"},");
                                             sb.Append("\"收费单\":{\"value\":\"" + out_trade_no + "\",\"color\":\"#173177\"},");
                                             sb.Append("\"remark\":{\"value\":\"该通知为支付凭证请妥善保管！\",\"color\":\"#173177\"}}}");
                                         }
                                         string jfcgstr = sb.ToString();
                                         // The success message after polling is built the same way
                                         // and the reply again goes unchecked.
                                         string res = Send(access_token, jfcgstr);

                                         string str = "ZFSUCCESS.aspx?cardno=" + hidCardno.Value.ToString() + "&cardname=" + hidCardname.Value.ToString() + "&lxdh=" + hidLxdh.Value.ToString() + "&czje=" + Htmczje + "&entertype=" + hidpaytype.Value.ToString();
                                         // Redirecting ends the request, so the loop does not run
                                         // again after a completed payment.
                                         Response.Redirect(str);
                                     }
                                     else//订单已记录，不再重复查询
                                     {
                                         // The trade was already stored, so no further queries,
                                         // inserts or messages are made.
                                         Response.Redirect("ZFSUCCESS.aspx?cardno=" + hidCardno.Value.ToString() + "&cardname=" + hidCardname.Value.ToString() + "&lxdh=" + hidLxdh.Value.ToString() + "&czje=" + Htmczje + "&entertype=" + hidpaytype.Value.ToString());
                                     }
                                 }
                                 else
                                 {
                                     // Any state other than 1 or 2 sends a failure template to the
                                     // openid taken from the direct result and then shows the
                                     // failure page.
                                     string message = "1";
                                     string exception = "";
                                     WeiXinCRMComm wc = new WeiXinCRMComm();
                                     string error = string.Empty;
                                     string access_token = wc.getAccessToken(_wx_userweixin.id, out error);
                                     StringBuilder sb = new StringBuilder();
                                     // Type 7 and type 8 failure messages differ only in the item
                                     // text and punctuation; all three failure types use the same
                                     // template id.
                                     if (hidpaytype.Value.ToString() == "7")
                                     {
                                         sb.Append("{\"touser\":\"" + openid + "\",");
                                         sb.Append("\"template_id\":\"YOUR_PAYMENT_FAILURE_TEMPLATE_ID\",");
                                         sb.Append("\"url\":\"\",");
                                         sb.Append("\"topcolor\":\"#FF0000\",");
                                         sb.Append("\"data\":{");
                                         sb.Append("\"first\":{\"value\":\"很抱歉，您的微信支付扣款失败。：\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword1\":{\"value\":\"" + out_trade_no + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword2\":{\"value\":\"刷卡支付就诊卡充值\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword3\":{\"value\":\"" + result.ToPrintStr() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"remark\":{\"value\":\"你可以选择使用微信扫码在线支付或者现金充值。失败原因查询请拨打95017【示例医疗机构】\",\"color\":\"#FF0000\"}}}");
                                     }
                                     if (hidpaytype.Value.ToString() == "8")
                                     {
                                         sb.Append("{\"touser\":\"" + openid + "\",");
                                         sb.Append("\"template_id\":\"YOUR_PAYMENT_FAILURE_TEMPLATE_ID\",");
                                         sb.Append("\"url\":\"\",");
                                         sb.Append("\"topcolor\":\"#FF0000\",");
                                         sb.Append("\"data\":{");
                                         sb.Append("\"first\":{\"value\":\"很抱歉，您的微信支付扣款失败。\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword1\":{\"value\":\"" + out_trade_no + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword2\":{\"value\":\"刷卡支付住院预交充值\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword3\":{\"value\":\"" + result.ToPrintStr() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"remark\":{\"value\":\"你可以选择使用微信扫码在线支付或者现金充值，失败原因查询请拨打95017【示例医疗机构】！\",\"color\":\"#173177\"}}}");
                                     }

                                     if (hidpaytype.Value.ToString() == "10")
                                     {
                                         sb.Append("{\"touser\":\"" + openid + "\",");
                                         sb.Append("\"template_id\":\"YOUR_PAYMENT_FAILURE_TEMPLATE_ID\",");
                                         sb.Append("\"url\":\"\",");
                                         sb.Append("\"topcolor\":\"#FF0000\",");
                                         sb.Append("\"data\":{");
                                         sb.Append("\"first\":{\"value\":\"很抱歉，您的微信支付扣款失败。\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword1\":{\"value\":\"" + out_trade_no + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword2\":{\"value\":\"刷卡支付住院预交充值\",\"color\":\"#173177\"},");
                                         sb.Append("\"keyword3\":{\"value\":\"" + result.ToPrintStr() + "\",\"color\":\"#173177\"},");
                                         sb.Append("\"remark\":{\"value\":\"你可以选择使用微信扫码在线支付或者现金充值，失败原因查询请拨打95017【示例医疗机构】！\",\"color\":\"#173177\"}}}");
                                     }
                                     // The failure reason from the query result is passed to the
                                     // failure page with the pay type.
                                     string str = "ZFFAILE.aspx?exception=" + result.ToPrintStr() + "&entertype=" + hidpaytype.Value.ToString();
                                     // This redirect also ends the request, so the loop stops at
                                     // the first failure state.
                                     Response.Redirect(str);
                                 }
                             }
                         }

                     }
                     else
                     {
                         // Taken when the MicroPay result lacks out_trade_no; the raw result text
                         // goes into the URL unencoded.
                         string str = "ZFFAILE.aspx?exception=" + msg + "&entertype=" + hidpaytype.Value.ToString();
                         Response.Redirect(str);
                     }
                 }
                 catch (System.Threading.ThreadAbortException)
                 {
                     // Rethrowing lets the redirects above finish the request instead of being
                     // logged as payment errors.
                     throw;
                 }
                 catch (WxPayException ex)
                 {
                     // Payment-library errors are stored with jflx "1" and gzlx "WxPayException";
                     // no redirect follows, so the same page is rendered again.
                     InsertSKRecord("1", "WxPayException", hidCardno.Value.ToString(), hidCardname.Value.ToString(), hidLxdh.Value.ToString(), hidCzje.Value.ToString(), admin_info.user_name, ex.ToString(), "");
                 }
                 catch (Exception ex)
                 {
                     // Any other error, including failed substring parsing or a missing HIS row,
                     // is logged the same way with gzlx "Exception" and the full exception text.
                     InsertSKRecord("1", "Exception", hidCardno.Value.ToString(), hidCardname.Value.ToString(), hidLxdh.Value.ToString(), hidCzje.Value.ToString(), admin_info.user_name, ex.ToString(), "");
                 }


        }

        /// <summary>
        /// Writes one row to YY_SKZFGZINFO with the current server time and returns true only when
        /// the insert reports at least one affected row.
        /// </summary>
        protected bool InsertSKRecord(string jflx, string gzlx, string cardno, string cardname, string lxdh, string czje, string czry, string gzms, string remark)
        {
            // Each value passes through SqlStr before being placed in single quotes, while the
            // time comes from DateTime.Now.ToString in the server's culture format.
            string strInsert = "INSERT INTO YY_SKZFGZINFO (jflx,gzlx,cardno,cardname,lxdh,czje,czry,czsj,gzms,remark) VALUES ('" + SqlStr(jflx) + "','" + SqlStr(gzlx) + "','" + SqlStr(cardno) + "','" + SqlStr(cardname) + "','" + SqlStr(lxdh) + "','" + SqlStr(czje) + "','" + SqlStr(czry) + "','" + System.DateTime.Now.ToString() + "','" + SqlStr(gzms) + "','" + SqlStr(remark) + "')";

            // The false result is returned to callers in submit_Click, which ignore it.
            if (DbHelperSQL.ExecuteSql(strInsert) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Doubles every single quote so a value such as O'Neil becomes O''Neil inside a quoted SQL
        /// literal; null is returned as null, which string concatenation then writes as an empty
        /// string.
        /// </summary>
        private static string SqlStr(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }



        /// <summary>
        /// 主动推送
        /// </summary>
        public static string Send(string access_token, string postData)
        {
            // The access token is placed unencoded in the query string of the WeChat
            // template-message send endpoint, and the JSON text is posted as the body.
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }

        /// <summary>
        /// Posts the body as UTF-8 and returns the whole response read as UTF-8; network or HTTP
        /// errors from GetRequestStream or GetResponse are thrown to the caller.
        /// </summary>
        public static string PostUrl(string url, string postData)
        {
            //处理参数格式
            byte[] byteArray = Encoding.UTF8.GetBytes(postData);

            // WebRequest.Create picks the HTTP handler from the https scheme, hence the cast to
            // HttpWebRequest.
            HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(url);

            // A new, empty cookie container is used on each call, so no cookies carry over between
            // posts.
            CookieContainer cookie = new CookieContainer();
            webReq.CookieContainer = cookie;
            // Automatic redirects are allowed, so the reply may come from a redirected location.
            webReq.AllowAutoRedirect = true;

            //请求方式：post/get
            webReq.Method = "POST";

            //设置post/get请求格式
            webReq.ContentType = "application/x-www-form-urlencoded";

            //post/get请求的数据大小
            webReq.ContentLength = byteArray.Length;

            //把请求传多服务器
            Stream reqStream = webReq.GetRequestStream();
            // ContentLength counts bytes, not characters; a Chinese character such as "卡" takes 3
            // bytes in UTF-8, so a body of that one character has length 3.
            reqStream.Write(byteArray, 0, byteArray.Length);
            // The request stream is closed after writing so the request body is complete before
            // GetResponse is called.
            reqStream.Close();

            //响应获取
            HttpWebResponse webRES = (HttpWebResponse)webReq.GetResponse();

            //响应流
            Stream receiveStream = webRES.GetResponseStream();

            //RES响应编码格式
            StreamReader sr = new StreamReader(receiveStream, Encoding.UTF8);

            //读取响应内容
            string reply = sr.ReadToEnd();
            // Only the response is closed here; the reader and its stream are left to be closed
            // with it.
            webRES.Close();
            // The raw reply text is returned unparsed.
            return reply;
        }

    }
}

/*
 * Shows a card's current yjye from the HIS table YY_JZBRK and starts a top-up payment for it. On
 * first load it saves wid, openid and the card number into hidden fields. If openid is missing, it
 * asks for one using the AppId and AppSecret of the wid's account, and it stops with an alert if
 * it still has none. When the card has no YY_JZBRK row, the code copies the patient row from
 * SF_BRXXK into a new zero-amount row and reads it again. The pay button checks the amount, checks
 * that the card still exists, and then redirects to JsApiPayPage. The other button returns to the
 * card-number entry page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.DBUtility;
using SelraDex.Common;
using SelraDex.Web.weixin;
using SelraDex.BLL;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;
using SelraDex.Web.sytaren.jiaofeiguanli;

namespace SelraDex.Web.chengshifuwu
{
    public partial class jzkcz : WeiXinPage
    {
        public string cardno = "";
        public string cardname = "";
        public string openid = "";
        public int wid = 0;
        /// <summary>
        /// Used only to load the wx_userweixin record whose AppId and AppSecret are needed to fetch
        /// an openid.
        /// </summary>
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();


        protected void Page_Load(object sender, EventArgs e)
        {
            cardno = MyCommFun.QueryString("cardno");
            cardname = MyCommFun.QueryString("cardname");
            wid = MyCommFun.RequestInt("wid");//id
            openid = MyCommFun.QueryString("openid");
           
            Log.Info(this.GetType().ToString(), "page load");
            // The hidden fields are filled only on the first load, so the click handlers later
            // read wid and openid from the posted fields, not from these public fields.
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidid.Value = cardno;
                OnlyWeiXinLook();
                wid = MyCommFun.RequestInt("wid");//id
                openid = MyCommFun.QueryString("openid");

                SelraDex.Model.wx_userweixin wei = bll.GetModel(wid);
                // If no wx_userweixin record exists for wid, openid stays empty and the request
                // ends at the alert below.
                if (openid == "" || openid == null)
                    openid = wei == null ? "" : MyCommFun.GetOpenId(wei.AppId, wei.AppSecret);
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    // Ending the response here also skips the balance lookup below.
                    Response.End();
                    return;
                }
            }
            // This runs on postbacks too, before any click handler, so the card fields are filled
            // again on each round trip.
            GetCurYE(cardno);
        }
        private void GetCurYE(string no)
        {
            // Doubles each single quote so the value fits inside the quoted SQL literal; for
            // example O'1 becomes O''1.
            string safeNo = (no ?? "").Replace("'", "''");
            string strSql = "select yjye from YY_JZBRK(nolock) where cardno='" + safeNo + "'";
            DataTable dt = DbHelperSQL.QueryHIS(strSql, wid, "HIS").Tables[0];
            if (dt.Rows.Count > 0)
            {
                txtCardno.Text = "就 诊 卡 号：" + no;
                txtCardno.ReadOnly = true;
                txtCardname.Text = "持卡人姓名：" + cardname;
                txtCardname.ReadOnly = true;
                // Cuts the value to two decimals without rounding: for "123.4567", IndexOf(".")
                // gives 3, plus 3 gives a length of 6, so the result is "123.45".
                txtCurYE.Text = "当 前 余 额：" + dt.Rows[0]["yjye"].ToString().Substring(0, dt.Rows[0]["yjye"].ToString().IndexOf(".") + 3);
                txtCurYE.ReadOnly = true;
            }
            else
            {
                // With no YY_JZBRK row, the patient's first SF_BRXXK row is used as the source for
                // the new card row.
                string sql = "select * from SF_BRXXK   where cardno = '" + safeNo + "'";
                DataTable datat = DbHelperSQL.QueryHIS(sql, wid, "HIS").Tables[0];
                // The card row takes patid, hzxm and cardno from SF_BRXXK. djrq gets the current
                // time as yyyyMMddHHmmss, and the yyyyMMdd date goes to three further columns.
                // Every amount column starts at 0.00. Only hzxm has its quotes doubled.
                string SQL = "INSERT INTO YY_JZBRK (patid,hzxm,cardno,cardtype,djrq,czyh,passwd,yjlj,yjye,wb,py,jlzt,djje,kdm,yxq,yhxq,bjje,bjrq,fpbz,tjcs,gsbz,gsrq,zcbz,zkxh,sctjrq,yybdm,dwmc,dbkye,xkrq)\r\n     VALUES ('" + datat.Rows[0]["patid"].ToString() + "','" + datat.Rows[0]["hzxm"].ToString().Replace("'", "''") + "','" + datat.Rows[0]["cardno"].ToString() + "','1','" + DateTime.Now.ToString("yyyyMMddHHmmss") + "','888888','','0.00','0.00','','','0','0.00','','" + DateTime.Now.ToString("yyyyMMdd") + "','" + DateTime.Now.ToString("yyyyMMdd") + "','0.00',null,'0',null,'0',null,'0','0',null,'1','','0.00','" + DateTime.Now.ToString("yyyyMMdd") + "')";
                // The row is read again only when the insert reports an affected row. Otherwise
                // the three text boxes stay unfilled.
                if (DbHelperSQL.ExecuteSqlHIS(SQL, wid) > 0)
                {
                    string strSql2 = "select yjye from YY_JZBRK where cardno='" + safeNo + "'";
                    DataTable dt2 = DbHelperSQL.QueryHIS(strSql2, wid, "HIS").Tables[0];
                    if (dt2.Rows.Count > 0)
                    {
                        txtCardno.Text = "就 诊 卡 号：" + no;
                        txtCardno.ReadOnly = true;
                        txtCardname.Text = "持卡人姓名：" + cardname;
                        txtCardname.ReadOnly = true;
                        txtCurYE.Text = "当 前 余 额：" + dt2.Rows[0]["yjye"].ToString().Substring(0, dt2.Rows[0]["yjye"].ToString().IndexOf(".") + 3);
                        txtCurYE.ReadOnly = true;
                    }
                }
            }
        }
        protected void btnPost_OnClick(Object sender, EventArgs e)
        {


            // The amount comes straight from the posted form field, not from a server control.
            string money = Request.Form["txtSFZ"];
            int iMoeny;
            try
            {
                // Any value that is not a whole number, such as "10.5", "abc" or an empty field,
                // throws here. The catch then redirects, and Response.Redirect ends the request
                // before the checks below run.
                iMoeny = int.Parse(money);
            }
            catch
            {
                string warning = "WarningShow.aspx?Msg=缴费金额必须为整数!";
                Response.Redirect(warning);
            }
            if (string.IsNullOrEmpty(money))
            {
                string warning = "WarningShow.aspx?Msg=缴费金额不能为空!";
                Response.Redirect(warning);
            }
            else
            {
                // The accepted range is 1 to 1000 inclusive: "1000" goes on to payment, while "0"
                // and "1001" go to the warning page.
                if (Convert.ToInt32(money) <= 0)
                {
                    string warning = "WarningShow.aspx?Msg=缴费金额必须大于0!";
                    Response.Redirect(warning);
                }
                else if (Convert.ToInt32(money) > 1000)
                {
                    string warning = "WarningShow.aspx?Msg=单次缴费金额不能大于1000元!";
                    Response.Redirect(warning);
                }
                else
                {
                    string total_fee = money;

                    //判断HIS端卡是否还存在
                    string strSql = "select * from SF_BRXXK   where cardno = '" + (cardno ?? "").Replace("'", "''") + "'";
                    DataTable dt = DbHelperSQL.QueryHIS(strSql, 3, "HIS").Tables[0];
                    // Payment starts only if the card still has a row in SF_BRXXK at the moment of
                    // the click.
                    if (dt.Rows.Count > 0)
                    {
                        // openid and wid come from the hidden fields saved on first load, and
                        // entertype is always 1 from this page.
                        string selUrl = "../sytaren/jiaofeiguanli/JsApiPayPage.aspx?openid=" + hidopenid.Value.ToString() + "&total_fee=" + total_fee + "&cardno=" + cardno + "&cardname=" + cardname + "&wid=" + hidwid.Value.ToString() + "&entertype=1";
                        Response.Redirect(selUrl);
                    }
                    else
                    {
                        string warning = "WarningShow.aspx?Msg=卡已不存在，请确认卡信息!";
                        Response.Redirect(warning);
                    }
                }
            }

        }
        protected void btnDel_OnClick(Object sender, EventArgs e)
        {
           
            // Goes back to the card-number entry page and carries over the saved wid and openid.
            string url = "jzktfinput.aspx?wid=" + hidwid.Value + "&openid=" + hidopenid.Value;
            Response.Redirect(url);
        }
    }
}

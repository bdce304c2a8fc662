/*
 * Refund entry page for a visit card through WeChat. Page_Load reads cardno, cardname, wid and
 * openid on every request, and fills the hidden fields and resolves the openid on the first one.
 * It then calls GetCurYE on every request, postbacks included. GetCurYE shows the card balance
 * from YY_JZBRK and the total WeChat recharge from YY_JZKCZ in read-only text boxes.
 * btnPost_OnClick parses those boxes back and checks the posted amount against them. It then
 * redirects to jzktfdd.aspx with the amount, and each failed check goes to WarningShow.aspx
 * instead.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Web.weixin;
using SelraDex.DBUtility;
using System.Data.SqlClient;
using System.Data;
using SelraDex.Common;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.chengshifuwu
{
    public partial class jzktf : WeiXinPage
    {
        public string cardno = "";
        public string cardname = "";
        public string openid = "";
        public int wid = 0;
        /// <summary>
        /// 微信用户接口
        /// </summary>
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        protected void Page_Load(object sender, EventArgs e)
        {
            cardno = MyCommFun.QueryString("cardno");
            cardname = MyCommFun.QueryString("cardname");
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            Log.Info(this.GetType().ToString(), "page load");
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidid.Value = cardno;
                OnlyWeiXinLook();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");
                SelraDex.Model.wx_userweixin wxmodel = bll.GetModel(wid);
                // A null wxmodel gives an empty openid, which the next check rejects.
                if (openid == "" || openid == null)
                    openid = wxmodel == null ? "" : SelraDex.Common.MyCommFun.GetOpenId(wxmodel.AppId, wxmodel.AppSecret);
                if (openid == "")
                {
                    Response.Write(
                        "<script>alert('参数错误');</script>");
                    Response.End();
                    return;
                }
                hidopenid.Value = openid;

            }
            // Because this runs before the click handler, the text boxes parsed in btnPost_OnClick
            // hold values freshly read from the database, not the posted ones.
            GetCurYE(cardno);
        }

        private void GetCurYE(string no)
        {
            string strsql = "select yjye from YY_JZBRK where cardno='" + no.Replace("'", "''") + "'";
            DataTable dt = DbHelperSQL.QueryHIS(strsql, 3, "HIS").Tables[0];
            if (dt.Rows.Count > 0)
            {
                txtCardno.Text = "就 诊 卡 号：" + no;
                txtCardno.ReadOnly = true;
                txtCardname.Text = "持卡人姓名：" + cardname;
                txtCardname.ReadOnly = true;
                // The balance is cut two characters after the dot; for example, "88.5000" becomes
                // "88.50".
                txtCurYE.Text = "当 前 余 额：" + dt.Rows[0]["yjye"].ToString().Substring(0, dt.Rows[0]["yjye"].ToString().IndexOf(".") + 3);
                txtCurYE.ReadOnly = true;

                string currDate = DateTime.Now.ToShortDateString();
                // Sums issender for flag '1' or '7' with non-zero issender, up to the end of
                // today. The server's short date string is concatenated with a time and CAST to
                // datetime in SQL.
                string strsqlczlj = "SELECT  SUM(CAST(issender as decimal(18, 2)))   FROM [dbo].[YY_JZKCZ] WHERE cardno='" + no.Replace("'", "''") + "' and flag in ('1','7') and issender!='0' and CAST(createdate as datetime) <= cast('" + currDate + " 23:59:59' as datetime)";
                DataTable dtczlj = DbHelperSQL.Query(strsqlczlj).Tables[0];
                // SUM over no rows returns NULL, which ToString turns into "", so the page shows
                // 0.
                if (string.IsNullOrEmpty(dtczlj.Rows[0][0].ToString()))
                {
                    txtCZLJ.Text = "微信充值累计余额：0";
                }
                else
                {
                    txtCZLJ.Text = "微信充值累计余额：" + dtczlj.Rows[0][0].ToString();
                }
                txtCZLJ.ReadOnly = true;
            }
        }


        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string tfje = Request.Form["txtSFZ"];
            // These prefixes must match the text written in GetCurYE exactly, or Convert.ToDecimal
            // below throws on the leftover label.
            string czljMoney = txtCZLJ.Text.Replace("微信充值累计余额：", "").Trim();
            string curyejo = txtCurYE.Text.Replace("当 前 余 额：", "").Trim();

            decimal cztotalfee = new decimal(0);
            decimal dTFEE;
            try
            {
                dTFEE = Convert.ToDecimal(tfje);
            }
            catch
            {
                string url1 = "WarningShow.aspx?Msg=退费金额必须为数字!";
                // Response.Redirect(string) ends the response, so a failed parse does not reach
                // the checks below.
                Response.Redirect(url1);
            }

            if (czljMoney == "0" || string.IsNullOrEmpty(czljMoney))
            {
                string url1 = "WarningShow.aspx?Msg=没有微信充值记录!";
                Response.Redirect(url1);
            }
            else
            {

                if (string.IsNullOrEmpty(tfje))
                {
                    string url1 = "WarningShow.aspx?Msg=退费金额不能为空!";
                    Response.Redirect(url1);
                }
                else
                {
                    // The checks run in order: above 0, at most the card balance, then at most the
                    // recharge total. For example, with a balance of 50.00 and a recharge total of
                    // 30.00, a request of 40 passes the second check and fails the third.
                    if (Convert.ToDecimal(tfje) <= 0)
                    {
                        string url1 = "WarningShow.aspx?Msg=退费金额必须大于0!";
                        Response.Redirect(url1);
                    }
                    else if (Convert.ToDecimal(tfje) > Convert.ToDecimal(curyejo))
                    {
                        string url1 = "WarningShow.aspx?Msg=退费金额不能大于就诊卡余额!";
                        Response.Redirect(url1);
                    }
                    else
                    {
                        if (Convert.ToDecimal(tfje) > Convert.ToDecimal(czljMoney))
                        {
                            string url1 = "WarningShow.aspx?Msg=微信退费金额不能大于微信累计充值金额!";
                            Response.Redirect(url1);
                        }
                        else
                        {
                            //传退费参数到退费订单页面
                            string xsTfje = Convert.ToDecimal(tfje).ToString("0.00");
                            string strsql = "select * from SF_BRXXK   where cardno = '" + cardno.Replace("'", "''") + "'";
                            DataTable dt = DbHelperSQL.QueryHIS(strsql, 3, "HIS").Tables[0];
                            // The card is checked again in SF_BRXXK just before redirecting to the
                            // refund order page.
                            if (dt.Rows.Count > 0)
                            {
                                string url1 = "jzktfdd.aspx?openid=" + hidopenid.Value.ToString() + "&total_fee=" + xsTfje + "&cardno=" + cardno + "&cardname=" + cardname + "&wid=" + hidwid.Value.ToString() + "&jzkye=" + curyejo;
                                Response.Redirect(url1);
                            }
                            else
                            {
                                //验证卡是否存在，弹出错误信息页面
                                string url1 = "WarningShow.aspx?Msg=卡已不存在，请确认卡信息!";
                                Response.Redirect(url1);
                            }
                        }
                    }
                }
            }

        }

        protected void btnDel_OnClick(object sender, EventArgs e)
        {
            // The Del button returns to the refund input page, keeping wid and openid.
            string url1 = "jzktfinput.aspx?wid=" + hidwid.Value + "&openid=" + hidopenid.Value;

            Response.Redirect(url1);
        }
    }
}

/*
 * Shows a visit card's current balance and starts a WeChat payment to top it up. Page_Load reads
 * wid, openid, cardno and cardname from the query string. On the first request only, it copies
 * openid, wid and cardno into hidden fields, so postbacks can still read them. GetCurYE runs on
 * every request: it reads the card's yjye balance, using the wid from the hidden field, and fills
 * three read-only text boxes. btnPost_OnClick checks the entered amount and confirms the card
 * exists, then redirects to JsApiPayPage. btnDel_OnClick returns to the card input page.
 */
using System;
using System.Data;
using System.Web;
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.Web.weixin;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    public class JZKCZ : WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.HiddenField hidwid;
        protected System.Web.UI.WebControls.HiddenField hidopenid;
        protected System.Web.UI.WebControls.HiddenField hidid;
        protected System.Web.UI.WebControls.TextBox txtCardno;
        protected System.Web.UI.WebControls.TextBox txtCardname;
        protected System.Web.UI.WebControls.TextBox txtCurYE;
        protected System.Web.UI.WebControls.Button btnPost;
        protected System.Web.UI.WebControls.Button btnDel;

        public string openid = "";
        public string cardno = "";
        public string cardname = "";
        public int wid = 0;
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = Common.MyCommFun.RequestInt("wid");
            openid = Common.MyCommFun.QueryString("openid");
            cardno = Common.MyCommFun.QueryString("cardno");
            cardname = Common.MyCommFun.QueryString("cardname");
            SelraDex.Web.sytaren.jiaofeiguanli.lib.Log.Info(this.GetType().ToString(), "page load");
            if (!IsPostBack)
            {
                // These hidden fields are set only on the first load. On postbacks they keep their
                // posted values, and GetCurYE and both button handlers rely on those values.
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidid.Value = cardno;
                #region 菜单设置
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";

                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                #endregion
            }
            GetCurYE(cardno);

        }
        /// <summary>
        /// 获取卡户当前余额
        /// </summary>
        /// <param name="no"></param>
        private void GetCurYE(string no)
        { 
            string strsql = "select yjye from YY_JZBRK where cardno='" + (no ?? "").Replace("'", "''") + "'";
            // The wid comes from the hidden field rather than the wid field. If no balance row
            // exists, the text boxes stay unchanged.
            DataTable dt = DbHelperSQL.QueryHIS(strsql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
            if (dt.Rows.Count > 0)
            {
                txtCardno.Text = "就 诊 卡 号：" + no;
                txtCardno.ReadOnly = true;
                txtCardname.Text = "持卡人姓名：" + cardname;
                txtCardname.ReadOnly = true;
                // The balance is cut off after two decimal places, not rounded. For example,
                // "123.4567" has its "." at index 3, so the first 6 characters give "123.45".
                txtCurYE.Text = "当 前 余 额：" + dt.Rows[0]["yjye"].ToString().Substring(0,dt.Rows[0]["yjye"].ToString().IndexOf(".") + 3);
                txtCurYE.ReadOnly = true;
            }
        }

        /// <summary>
        /// Reads the amount from the posted form field txtSFZ, not from a server control.
        /// </summary>
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string strje = Request.Form["txtSFZ"];
            try
            {
                // Any text that int.Parse rejects, including null, empty, non-numeric or beyond
                // the int range, goes to the catch. It is reported as "must be an integer" and the
                // response ends.
                int il = int.Parse(strje);
            }
            catch
            {
                Response.Write("<script>alert('缴费金额必须为整数!');</script>");
                Response.End();
                return ;
            }
            if (string.IsNullOrEmpty(strje))
            {
                Response.Write("<script>alert('缴费金额不能为空!');</script>");
                Response.End();
            }
            else
            {
                // The accepted range is 1 to 1000 inclusive. For example, "1000" passes, while "0"
                // and "1001" each get their own alert.
                if (Convert.ToInt32(strje) <= 0)
                {
                    Response.Write("<script>alert('缴费金额必须大于0!');</script>");
                    Response.End();
                }
                else if (Convert.ToInt32(strje) > 1000)
                {
                    Response.Write("<script>alert('单次缴费金额不能大于1000元!');</script>");
                    Response.End();
                }
                else
                {
                    string tj_fee = strje;

                    // Payment starts only when an openid was carried in the hidden field.
                    // Otherwise a red message is written, and the response is not ended.
                    if (!string.IsNullOrEmpty(hidopenid.Value.ToString()))
                    {
                        //验证卡是否平台里是否存在
                        string strcard = "select * from SF_BRXXK   where cardno = '" + (cardno ?? "").Replace("'", "''") + "'";
                        DataTable dt = new DataTable();
                        // The card is looked up in SF_BRXXK using cardno, which is read again from
                        // the query string on every load. The query runs with the wid field, not
                        // the hidden field.
                        dt = DbHelperSQL.QueryHIS(strcard, wid, "HIS").Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            // total_fee is the integer text that passed validation. entertype is
                            // always 0 on this page.
                            string url = "JsApiPayPage.aspx?openid=" + hidopenid.Value.ToString() + "&total_fee=" + tj_fee + "&cardno=" + cardno + "&cardname=" + cardname + "&wid=" + hidwid.Value.ToString() + "&entertype=0";
                            Response.Redirect(url);
                        }
                        else
                        {
                            Response.Write("<script>alert('卡已不存在，请确认卡信息!');</script>");
                            Response.End();
                        }
                    }
                    else
                    {
                        Response.Write("<span style='color:#FF0000;font-size:20px'>页面缺少参数，请返回重试</span>");
                    }

                }
            }
        }
        #region 返回
        protected void btnDel_OnClick(object sender, EventArgs e)
        {
            // Goes two folders up to jzktfinput.aspx, carrying wid and openid from the hidden
            // fields.
            string backurl = "../../chengshifuwu/jzktfinput.aspx?wid=" + hidwid.Value + "&openid=" + hidopenid.Value;
            Response.Redirect(backurl);

        }
        #endregion
    }
}

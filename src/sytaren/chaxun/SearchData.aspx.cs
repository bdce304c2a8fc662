/*
 * Query form that prefills a card number, card type and holder name from the query string and
 * offers a default date range. On submit it checks both dates and redirects to one of four
 * record-list pages chosen by card type. Page_Load runs on every request, postbacks included, so
 * the cardtype field and the hidden openid and wid fields are already set when btnPost_OnClick
 * reads them. The holder name comes from YY_UserDetail joined to YY_UserMain and is filled only
 * when the card is bound to the same openid and wid. BottomMenu collects the footer link items as
 * raw HTML for the markup to output.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.Security;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Web.weixin;

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class SearchData : WeiXinPage
    {
        /// <summary>
        /// These are read from the query string on every load. openid and wid are copied into
        /// hidden fields, and the submit handler builds its redirect from those fields.
        /// </summary>
        public string openid = "";
        public int wid = 0;
        public string cardno = "";
        public string cardtype = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            hidopenid.Value = openid;
            hidwid.Value = wid.ToString();

            cardno = MyCommFun.QueryString("cardno");
            txtCardNo.Text = cardno;
            cardtype = MyCommFun.QueryString("cardtype");
            hidCardType.Value = cardtype;

            // Single quotes in cardno and openid are doubled before they go into quoted SQL
            // literals, and a null value counts as empty; wid is an int. When no bound card
            // matches, txtCardName keeps whatever value it already had.
            string sql = @"SELECT  ud.cardname  FROM    YY_UserDetail as ud,YY_UserMain as um  where ud.mainid=um.id and ud.cardno='" + (cardno ?? "").Replace("'", "''") + "' and um.wid='" + wid + "' and um.openid='" + (openid ?? "").Replace("'", "''") + "'";
            DataTable _dt = DbHelperSQL.Query(sql).Tables[0];
            if (_dt.Rows.Count > 0)
            {
                txtCardName.Text = _dt.Rows[0]["cardname"].ToString();
            }
            if (!IsPostBack)
            {
                // The defaults are set only on the first load, so a postback keeps the user's
                // dates. The range runs from three months back to tomorrow, in yyyy-MM-dd form.
                startDate.Value = DateTime.Now.AddMonths(-3).ToString("yyyy-MM-dd");
                endData.Value = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + UrlArg(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlArg(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }
        /// <summary>
        /// URL-encodes a value for the footer links, treating null as empty. Any single quote left
        /// in the result becomes %27, so the value cannot close the single-quoted string in an
        /// onclick attribute.
        /// </summary>
        private static string UrlArg(string value)
        {
            return HttpUtility.UrlEncode(value ?? "").Replace("'", "%27");
        }
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            // An empty date writes an alert script and ends the response, so no redirect follows.
            if (startDate.Value == "")
            {
                Response.Write("<script>alert('开始日期不能为空!');</script>");
                Response.End();
                return;
            }
            if (endData.Value == "")
            {
                Response.Write("<script>alert('截止日期不能为空!');</script>");
                Response.End();
                return;
            }
            DateTime inputDate;
            // Both dates must parse, but the parsed value is not kept because the redirect
            // converts the strings again. On failure only the alert is written, and the rest of
            // the page still renders.
            if (!DateTime.TryParse(startDate.Value, out inputDate) || !DateTime.TryParse(endData.Value, out inputDate))
            {
                Response.Write("<script>alert('日期格式错误');</script>");
                return;
            }
            // Each card type picks a target page and passes the dates as yyyyMMdd, so an input of
            // the form A-B-C becomes ABC. Response.Redirect ends the response, so at most one
            // branch runs. A cardtype outside 1 to 4 leaves the user on this page.
            if (cardtype == "1")
            {
                Response.Redirect("MZCFNewList.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString() + "&cardno=" + txtCardNo.Text.Trim() + "&StartDate=" + Convert.ToDateTime(startDate.Value.ToString()).ToString("yyyyMMdd") + "&endData=" + Convert.ToDateTime(endData.Value.ToString()).ToString("yyyyMMdd") + "");
            }
            if (cardtype == "2")
            {
                Response.Redirect("MZJFJL.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString() + "&cardno=" + txtCardNo.Text.Trim() + "&StartDate=" + Convert.ToDateTime(startDate.Value.ToString()).ToString("yyyyMMdd") + "&endData=" + Convert.ToDateTime(endData.Value.ToString()).ToString("yyyyMMdd") + "");
            }
            if (cardtype == "3")
            {
                Response.Redirect("CFLSJLList.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString() + "&cardno=" + txtCardNo.Text.Trim() + "&StartDate=" + Convert.ToDateTime(startDate.Value.ToString()).ToString("yyyyMMdd") + "&endData=" + Convert.ToDateTime(endData.Value.ToString()).ToString("yyyyMMdd") + "");
            }
            if (cardtype == "4")
            {
                Response.Redirect("ZYLSJL.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString() + "&cardno=" + txtCardNo.Text.Trim() + "&StartDate=" + Convert.ToDateTime(startDate.Value.ToString()).ToString("yyyyMMdd") + "&endData=" + Convert.ToDateTime(endData.Value.ToString()).ToString("yyyyMMdd") + "");
            }
        }
        /// <summary>
        /// Writes a script that steps back one entry in browser history; the rest of the page still
        /// renders.
        /// </summary>
        protected void btnReset_OnClick(object sender, EventArgs e)
        {
            Response.Write("<script language=javascript>history.go(-1);</script>");
        }
    }
}

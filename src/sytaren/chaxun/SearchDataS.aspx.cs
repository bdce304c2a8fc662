/*
 * Shows a search form for one card and, on submit, forwards the card's latest inpatient stay to
 * ZYFYDetail.aspx with the chosen start date. Page_Load fills the form from the query string and
 * looks up the card's display name on every request; btnPost_OnClick checks the date and
 * redirects.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.DBUtility;

using System.Data;
using Senparc.Weixin.MP;
using SelraDex.Common;

using SelraDex.Web.weixin;
using SelraDex.Model;
using SelraDex.BLL;
namespace SelraDex.Web.sytaren.chaxun
{
    public partial class SearchDataS : WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string cardno = "";
        public string cardtype = "";
        public string BottomMenu = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = SelraDex.Common.MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            hidopenid.Value = openid;
            hidwid.Value = wid.ToString();

            cardno = MyCommFun.QueryString("cardno");
            // This runs on postbacks too, before the click handler, so txtCardNo holds the
            // query-string card number when btnPost_OnClick reads it.
            txtCardNo.Text = cardno;
            cardtype = MyCommFun.QueryString("cardtype");
            hidCardType.Value = cardtype;


            // The name is shown only when the card belongs to a user with this wid and openid;
            // otherwise txtCardName keeps its markup value.
            string SqlStr = "SELECT  ud.cardname  FROM    YY_UserDetail as ud,YY_UserMain as um  where ud.mainid=um.id and ud.cardno='" + (cardno ?? "").Replace("'", "''") + "' and um.wid='" + wid + "' and um.openid='" + (openid ?? "").Replace("'", "''") + "'";
            DataTable dtNub = DbHelperSQL.Query(SqlStr).Tables[0];
            if (dtNub.Rows.Count > 0)
            {
                txtCardName.Text = dtNub.Rows[0]["cardname"].ToString();
            }
            if (!IsPostBack)
            {
                // Defaults the start date to yesterday as yyyy-MM-dd, a form Convert.ToDateTime
                // parses in btnPost_OnClick.
                startDate.Value = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                BottomMenu+="<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid="+HttpUtility.UrlEncode(hidopenid.Value.ToString()).Replace("'", "%27")+"&wid="+hidwid.Value.ToString()+"'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid="+hidwid.Value.ToString()+"\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            if (startDate.Value == "")
            {
                Response.Write("<script>alert('开始日期不能为空!');</script>");
                // Ending the response here means the alert script is all the client receives.
                Response.End();
            }
            else
            {
                // cardtype is re-read from the query string on each postback; any value but "6"
                // makes the click do nothing.
                if (cardtype == "6")
                {
                    // ZYFYDetail 的 cardno 是住院序号 syxh：取该住院号最近一次住院的
                    DataTable stays = DbHelperSQL.QueryHIS("select syxh from ZY_BRSYK where blh=@blh and brzt!='9' order by syxh desc", wid, "HIS", new System.Data.SqlClient.SqlParameter("@blh", txtCardNo.Text.Trim())).Tables[0];
                    // Stays are sorted by syxh descending, so row 0 is the highest; with none,
                    // cardno is passed empty. The date is reformatted as yyyyMMdd, and an
                    // unparseable value makes Convert.ToDateTime throw.
                    Response.Redirect("ZYFYDetail.aspx?openid="+hidopenid.Value.ToString()+"&wid="+hidwid.Value.ToString()+"&cardno=" + (stays.Rows.Count > 0 ? stays.Rows[0]["syxh"].ToString() : "") + "&StartDate=" + Convert.ToDateTime(startDate.Value).ToString("yyyyMMdd"));
                }
            }
        }
    }
}

/*
 * Reports whether an inpatient record, found by the cardno query value, can be copied, and writes
 * the answer text into InfoList for the page markup. On first load, Page_Load copies the query
 * values into hidden fields, calls GetFYInfo and builds BottomMenu. On postback none of this runs,
 * so InfoList and BottomMenu stay empty.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.WeiXinComm;
using SelraDex.Model;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
namespace SelraDex.Web.sytaren.chaxun
{
    public partial class ZYBLFY : SelraDex.Web.weixin.WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string cardno = "";
        public string cardtype = "";
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            this.wid = MyCommFun.RequestInt("wid");
            this.openid = MyCommFun.QueryString("openid");
            this.cardno = MyCommFun.QueryString("cardno");
            this.cardtype = MyCommFun.QueryString("cardtype");

            if (!IsPostBack)
            {
                this.hidopenid.Value = openid;
                this.hidwid.Value = wid.ToString();
                hidCardNo.Value = cardno;
                this.hidcardtype.Value = cardtype;

                GetFYInfo(this.hidCardNo.Value.ToString());
                // The openid is URL-encoded and then JavaScript-escaped, since it lands inside a
                // single-quoted string in the onclick handler.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(this.hidopenid.Value.ToString())) + "&wid=" + this.hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + this.hidwid.Value.ToString() + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid.ToString() + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        /// <summary>
        /// Looks up jlzt for the row whose zyhm equals the cardno field, with apostrophes doubled
        /// to keep the value inside the SQL literal. Only when a row exists and IsOwnCard(openid,
        /// cardno) returns true does jlzt decide: "2" gives 可复印 and anything else 不可复印. No row, or
        /// a false IsOwnCard, also gives 不可复印.
        /// </summary>
        protected void GetFYInfo(string cadno)
        {
            string swhere = "SELECT jlzt FROM BA_SYJBK  where zyhm='" + (cardno == null ? "" : cardno.Replace("'", "''")) + "'";
            DataTable table = DbHelperSQL.QueryHIS(swhere, 68, "BAGL").Tables[0];
            // Only the first returned row is consulted; further rows with the same zyhm are
            // ignored.
            if (table.Rows.Count > 0 && IsOwnCard(openid, cardno))
            {
                if (table.Rows[0]["jlzt"].ToString() == "2")
                {
                    InfoList += "可复印";
                }
                else
                {
                    InfoList += "不可复印";
                }
            }
            else
            {
                InfoList += "不可复印";
            }
        }

    }
}

/*
 * Page_Load lists the stays for a card number, newest syxh first and skipping brzt '9'. Each stay
 * becomes an li item that links to ZYYJJCX.aspx, and the result goes into InfoList for the markup.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.chaxun
{
    /// <summary>
    /// 住院号（?cardno）的各次住院，转到该次住院的预交金记录 ZYYJJCX.aspx（?syxh）
    /// </summary>
    public class ZYYJJList : SelraDex.Web.weixin.WeiXinPage
    {
        public string InfoList = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            int wid = MyCommFun.RequestInt("wid");
            // Encoded once here for the links; the raw value is still used for the ownership
            // check.
            string openid = HttpUtility.UrlEncode(MyCommFun.QueryString("openid"));
            // When IsOwnCard rejects the openid and cardno pair, blh is bound to NULL. An equality
            // test with NULL matches no row, so the page shows the not-found item.
            DataTable dt = DbHelperSQL.QueryHIS("select syxh, ryrq from ZY_BRSYK where blh=@blh and brzt!='9' order by syxh desc", wid, "HIS",
                new SqlParameter("@blh", IsOwnCard(MyCommFun.QueryString("openid"), MyCommFun.QueryString("cardno")) ? (object)MyCommFun.QueryString("cardno") : DBNull.Value)).Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                // Each item shows the first eight characters of ryrq.
                InfoList += "<li data-href=\"ZYYJJCX.aspx?wid=" + wid + "&openid=" + openid + "&syxh=" + row["syxh"] + "\">入院时间：" + row["ryrq"].ToString().Substring(0, 8) + "</li>";
            }
            if (dt.Rows.Count == 0)
            {
                InfoList = "<li>没有找到住院记录</li>";
            }
        }
    }
}

/*
 * Lists a patient's physical-exam reports for a WeChat page. Page_Load reads wid, openid and patid
 * from the query string and builds the bottom-menu HTML only on the first request. It then calls
 * GetAllCard on every request. GetAllCard loads the patient's exam records, newest first, and
 * passes the card number to IsOwnCard. Only when that check succeeds does it add one list item per
 * exam to InfoList, and each item links to a published report file when one is found.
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
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Web.weixin;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.chaxun
{
    public class TJBGJL : WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        public string openid = "";
        public int wid = 0;
        public string patid = "";
        public string InfoList = "";
        public string BottomMenu = "";
        BLL.wx_userweixin bll = new BLL.wx_userweixin();
        BLL.YY_UserMain bllYYMain = new BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = Common.MyCommFun.RequestInt("wid");
            openid = Common.MyCommFun.QueryString("openid");
            patid = Common.MyCommFun.QueryString("patid");
            if (!IsPostBack)
            {
                // The openid goes into a JavaScript string inside an onclick attribute, so it is
                // encoded three times from the innermost context outward: URL first, then
                // JavaScript string, then HTML attribute.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(openid))) + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(openid)) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
            GetAllCard(patid);
        }
        #region 向页面输出体检卡片信息
        protected void GetAllCard(string patid)
        {
            // Single quotes in patid are doubled, and a null patid becomes an empty string, which
            // matches no record. The rows are ordered by TJRQ descending, so the newest exam is
            // listed first.
            string strWhere = "select a.*,b.CARDNO from EXAM_TJRYK AS a,EXAM_BRXXK AS b WHERE a.TJPATID=b.TJPATID AND a.TJPATID='" + (patid ?? "").Replace("'", "''") + "' ORDER BY a.TJRQ DESC ";
            DataTable dt = DbHelperSQL.QueryHIS(strWhere, wid, "TJGL").Tables[0];
            // Only the first row's CARDNO is checked against openid. When there are no rows or the
            // check fails, the single "no records" item is shown instead of any exam.
            if (dt.Rows.Count > 0 && IsOwnCard(openid, dt.Rows[0]["CARDNO"].ToString()))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    //报告
                    string strWh = "  SELECT * from TJ_BGFB where TJXH='" + dt.Rows[i]["XH"].ToString() + "' ";
                    // One extra query runs per exam row, keyed by that row's XH. Only the first
                    // matching TJ_BGFB row is used.
                    DataTable dtbg = DbHelperSQL.QueryHIS(strWh, wid, "TJWEB").Tables[0];
                    if (dtbg.Rows.Count > 0)
                    {
                        // TJRQ is parsed from its string form and shown with ToShortDateString, so
                        // the date format follows the server's current culture.
                        InfoList += " <li class=\"ui-border-t\" data-href=\"http://203.0.113.10:88/Content/PDFFiles/" + dtbg.Rows[0]["FileName"].ToString() + "\"><font color=\"#63B8FF\">[" + Convert.ToDateTime(dt.Rows[i]["TJRQ"].ToString()).ToShortDateString() + "]</font>" + dtbg.Rows[0]["FileName"].ToString();
                    }
                    else
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[" + Convert.ToDateTime(dt.Rows[i]["TJRQ"].ToString()).ToShortDateString() + "]</font> 报告未发布";
                    }
                }
            }
            else
            {
                InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[没有任何体检记录]</font></li>";
            }
        }
        #endregion
    }
}

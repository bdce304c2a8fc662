/*
 * Builds a lab-report list page. Page_Load reads wid, openid, cardno and cardtype from the
 * request. On the first request it copies them into hidden fields, calls GetJJList to fill
 * InfoList with report items, and builds the BottomMenu links; both strings are public for the
 * markup to write out. GetJJList checks the card against YY_UserDetail. Only when a row exists and
 * IsOwnCard passes does it query the LIS database, choosing the hospital-number or card-number
 * column from the stored card type.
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
using System.Data.OleDb;
using System.Data.SqlClient;

namespace SelraDex.Web.sytaren.chaxun
{
public partial class JYList : SelraDex.Web.weixin.WeiXinPage
{
    #region 全局
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.HiddenField hidwid;
    protected System.Web.UI.WebControls.HiddenField hidopenid;
    protected System.Web.UI.WebControls.HiddenField hidCardNo;
    protected System.Web.UI.WebControls.HiddenField hidcardtype;
    /// <summary>
    /// Request values copied out in Page_Load; on the first load the hidden fields above receive
    /// the same values.
    /// </summary>
    public string openid = "";
    public int wid = 0;
    public string cardno = "";
    public string cardtype = "";
    /// <summary>
    /// HTML fragments that start empty and are only appended to; on a postback neither is rebuilt,
    /// so both stay empty.
    /// </summary>
    public string InfoList = "";
    public string BottomMenu = "";
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        this.OnlyWeiXinLook();
        // These are read on every request, postback or not, but only used inside the first-load
        // branch below.
        wid = SelraDex.Common.MyCommFun.RequestInt("wid");
        openid = SelraDex.Common.MyCommFun.QueryString("openid");
        cardno = SelraDex.Common.MyCommFun.QueryString("cardno");
        cardtype = SelraDex.Common.MyCommFun.QueryString("cardtype");
        if (!IsPostBack)
        {
            this.hidopenid.Value = openid;
            this.hidwid.Value = wid.ToString();
            this.hidCardNo.Value = cardno;
            this.hidcardtype.Value = cardtype; 
            // The hidden fields were just set from the request values, so this passes the same
            // card number and card type.
            GetJJList(this.hidCardNo.Value.ToString(), this.hidcardtype.Value.ToString());
            // openid is URL-encoded and then JavaScript-string-encoded because it lands inside a
            // quoted location.href in an onclick attribute; wid is an int, so it is appended as
            // is.
            this.BottomMenu = this.BottomMenu + "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(this.hidopenid.Value.ToString())) + "&wid=" + this.hidwid.Value.ToString() + "'\">免费咨询</span></li>";
            this.BottomMenu = this.BottomMenu + "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + this.hidwid.Value.ToString() + "\">立即通话</a></li>";
            this.BottomMenu = this.BottomMenu + "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + this.hidwid.Value.ToString() + "&openid=" + HttpUtility.UrlEncode(this.hidopenid.Value.ToString()) + "\">手机预约</a></li>";
            // This link always uses wid 3 rather than the request's wid.
            this.BottomMenu = this.BottomMenu + "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
        }
    }
    protected void GetJJList(string cadno,string cardtype)
    {
        // Single quotes are doubled so the card number can sit inside a quoted SQL literal; null
        // becomes an empty string. The same escaped value is reused in the LIS query below.
        string safeCardNo = (cardno ?? "").Replace("'", "''");
        string sql = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel FROM YY_UserDetail  WHERE cardno='" + safeCardNo + "'";
        System.Data.DataTable userdetailDT = DbHelperSQL.Query(sql).Tables[0];
        // When there is no YY_UserDetail row, or IsOwnCard fails, nothing is appended, so the page
        // shows neither reports nor the no-report message.
        if (userdetailDT.Rows.Count > 0 && IsOwnCard(openid, cardno))
        {
            # region 门诊住院区分
            // Each row gives the exam name plus 报告 as the report type, ApplyNo as text for the
            // report id, ReceiveTime as an eight-digit year-month-day string (style 112), and
            // Status; the WHERE clause appended next orders rows newest first.
            string sql1 = @" select e.ExamName+'报告' as bglx,CAST(a.ApplyNo AS VARCHAR) as bgid  ,CONVERT(varchar(100), a.ReceiveTime, 112) as jcsj,a.Status as zhuangtai
   from Lis_List as a
   INNER JOIN dbo.Lis_Instrument d  (nolock) ON d.InstID=a.InstID          
INNER JOIN dbo.Lis_ExamClass e  (nolock) ON e.ExamCode=d.ExamCode";
            // Only the first user-detail row's card type is checked: 住院号 matches on HospNo, and
            // any other value matches on CardNo.
            if (userdetailDT.Rows[0]["cardtype"].ToString() == "住院号")
            {
                sql1 += " WHERE a.HospNo ='" + safeCardNo + @"'  ORDER BY a.ReceiveTime desc";
            }
            else
            {
                sql1 += " where  a.CardNo = '" + safeCardNo + @"'   order by  a.ReceiveTime desc";
            }
            // wid is parsed back from its hidden field and passed to QueryHIS along with the "LIS"
            // tag.
            System.Data.DataTable dt = DbHelperSQL.QueryHIS(sql1, Convert.ToInt32(hidwid.Value.ToString()), "LIS").Tables[0];
            # endregion
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    #region 状态判断


                    // Rows with status below 4 are skipped. If every row is skipped, the list
                    // stays empty and no message appears, because the message depends only on the
                    // row count. An empty or non-numeric status makes Convert.ToInt32 throw.
                    if (Convert.ToInt32(dt.Rows[i]["zhuangtai"].ToString()) >= 4) 
                    {
                        // The data-href links to JYDetail.aspx with the report id, the URL-encoded
                        // openid and wid; the heading shows the id and the receive date.
                        this.InfoList = this.InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"JYDetail.aspx?jcid=" + dt.Rows[i]["bgid"].ToString() + "&openid=" + HttpUtility.UrlEncode(this.hidopenid.Value.ToString()) + "&wid=" + this.hidwid.Value.ToString() + "\"><div class=\"ui-list-info\"><h4>[序号<font color=\"#339ee2\">" + dt.Rows[i]["bgid"].ToString() + "</font>时间<font color=\"#339ee2\">" + dt.Rows[i]["jcsj"].ToString() + "</font>]</h4></div><div class=\"ui-list-action\">" + dt.Rows[i]["bglx"].ToString() + "</div></li>";
                    }
                    #endregion
                }
            }
            else
            {
                // Reached only when the LIS query returns no rows at all.
                this.InfoList = this.InfoList + "<li class=\"ui-border-t\" data-href=\"#\">没有查询到检验报告</li>";
            }
        }
    }
}
}

/*
 * Shows one examination report on a WeChat page. On first load Page_Load stores wid, openid and
 * jcid in hidden fields, then GetJJDetail queries the RIS database for the report whose ApplyNo
 * equals jcid and writes its fields as table rows into InfoList. The report is shown only when
 * IsOwnCard accepts the request's openid for the row's CardNo or HospNo. Otherwise the page shows
 * the same not-found message as for a missing report. BottomMenu holds the footer links, built
 * after the lookup.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
namespace SelraDex.Web.sytaren.chaxun
{
    public partial class JJDetail : SelraDex.Web.weixin.WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string jcid = "";
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            // openid is taken from the query only, with no GetOpenId fallback and no empty check
            // on this page.
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            jcid = MyCommFun.QueryString("jcid");
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidjcid.Value = jcid;
                // hidwid is filled before this call because GetJJDetail parses it to choose the
                // database.
                GetJJDetail(hidjcid.Value.ToString());
                // UrlEncode prepares the query string, and any apostrophe left after it becomes
                // %27 so the value cannot end the single-quoted location string.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(hidopenid.Value.ToString()).Replace("'", "%27") + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";

                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + hidwid.Value.ToString() + "&openid=" + HttpUtility.UrlEncode(hidopenid.Value.ToString()).Replace("'", "%27") + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }

        }

        /// <summary>
        /// The SELECT maps SubSysCode to a report type name, falling back to a generic label. It
        /// pulls the body part, findings, conclusion and overall description from RIS_Result by
        /// ItemCode through correlated subqueries. jcid has its quotes doubled to stay inside the
        /// literal.
        /// </summary>
        protected void GetJJDetail(string jcid)
        {

            string strSQL = @"SELECT  ins.InstName AS bglx ,  CAST(ls.ApplyNo AS VARCHAR) AS bgid ,  
CONVERT(varchar(100), ls.ApplyTime, 112) as jcsj,  ls.PatName AS hzxm ,  ls.BedNo AS ch ,  
ls.ApplyDoctorName AS sqys ,  ls.ReportDoctorName AS bgys ,  ls.VerifyDoctorName AS shys ,  '''' AS sfdx ,  
( CASE ins.SubSysCode  WHEN 'ris_cs' THEN '超声报告' WHEN 'ris_bl' THEN '病理报告'  WHEN 'ris_fs' THEN '放射报告'
WHEN 'ris_hy' THEN '核医报告'  WHEN 'ris_jr' THEN '介入科报告'  WHEN 'ris_nd' THEN '脑电报告'  
WHEN 'ris_nj' THEN '内镜报告'  WHEN 'ris_xd' THEN '心电报告'  ELSE '报告'  END ) AS jcxm ,  
( SELECT ItemResult  FROM RIS_Result  WHERE     ApplyNo = ls.ApplyNo   AND ItemCode = 'BW'  
) AS jcbw ,  ( SELECT ItemResult  FROM RIS_Result  WHERE ApplyNo = ls.ApplyNo  AND ItemCode = 'JCSJ'  
) AS jcqk ,  ( SELECT  ItemResult  FROM RIS_Result  WHERE  ApplyNo = ls.ApplyNo  
AND ItemCode = 'JCJL'  ) AS jcjg ,( SELECT ItemResult  FROM RIS_Result  WHERE ApplyNo = ls.ApplyNo  AND ItemCode = '总体描述'  
) AS ztms ,   CAST(ls.ApplyNo AS VARCHAR) AS id, ls.CardNo, ls.HospNo  
FROM    ris_list ls ( NOLOCK )  INNER JOIN instrument ins ( NOLOCK ) ON ls.ReportID = ins.InstID 
WHERE ls.ApplyNo ='" + (jcid ?? "").Replace("'", "''") + "'  ORDER BY ls.ApplyNo desc";
            DataTable dt = SelraDex.DBUtility.DbHelperSQL.QueryHIS(strSQL, Convert.ToInt32(hidwid.Value.ToString()), "RIS").Tables[0];
            // Only the first row is used, and the ownership test reads the openid field rather
            // than hidopenid. A failed test and an empty result both lead to the same message, so
            // the two cases cannot be told apart.
            if (dt.Rows.Count > 0 && (IsOwnCard(openid, dt.Rows[0]["CardNo"].ToString()) || IsOwnCard(openid, dt.Rows[0]["HospNo"].ToString())))
            {
                // InfoList receives thead and tbody fragments with no enclosing table element.
                InfoList += "  <thead><tr><th colspan=\"2\"><font color=\"#339ee2\">检查结果信息</font> </th></tr></thead>";
                InfoList += " <tbody><tr> <td><font color=\"#339ee2\"><b>检查编号</b></font></td><td>" + dt.Rows[0]["bgid"].ToString() + "</td></tr>";
                InfoList += " <tr><td><font color=\"#339ee2\"><b>报告姓名</b></font></td><td>" + dt.Rows[0]["hzxm"].ToString() + "</td></tr>";
                InfoList += " <tr><td><font color=\"#339ee2\"><b>检查类型</b></font></td><td>" + dt.Rows[0]["bglx"].ToString() + "</td></tr>";
                InfoList += " <tr><td> <font color=\"#339ee2\"><b>检查时间</b></font></td><td> " + dt.Rows[0]["jcsj"].ToString() + "</td></tr>";
                InfoList += " <tr><td><font color=\"#339ee2\"><b>检查项目</b></font></td><td>" + dt.Rows[0]["jcxm"].ToString() + "</td></tr>";
                InfoList += " <tr><td><font color=\"#339ee2\"><b>检查部位</b></font></td><td>" + dt.Rows[0]["jcbw"].ToString() + "</td></tr>";
                // Sections whose value is NULL or empty are omitted; a DBNull converts to an empty
                // string through ToString, so both cases are skipped.
                if (!string.IsNullOrEmpty(dt.Rows[0]["jcqk"].ToString()))
                {
                    InfoList += "  <tr><td  colspan=\"2\"><font color=\"#339ee2\"><b>检查情况</b></font></td></tr><tr ><td colspan=\"2\">" + dt.Rows[0]["jcqk"].ToString() + "</td></tr>";
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["jcjg"].ToString()))
                {
                    InfoList += "  <tr><td  colspan=\"2\"><font color=\"#339ee2\"><b>检查结果</b></font></td></tr><tr ><td colspan=\"2\">" + dt.Rows[0]["jcjg"].ToString() + "</td></tr>";
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["ztms"].ToString()))
                {
                    InfoList += " <tr><td  colspan=\"2\"><font color=\"#339ee2\"><b>总体描述</b></font></td></tr><tr><td  colspan=\"2\">" + dt.Rows[0]["ztms"].ToString() + "</td></tr>";
                }
                InfoList += "</tbody>";
            }
            else
            {
                InfoList += " <thead><tr><th><font color=\"#339ee2\">没有查询到检查结果信息</font></th></tr></thead>";
            }

        }

    }
}

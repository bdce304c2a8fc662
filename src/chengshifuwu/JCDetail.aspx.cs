/*
 * Shows one examination report to a WeChat user. On the first request, Page_Load puts the jcid
 * from the query string into a hidden field and calls GetJJDetail. GetJJDetail queries the RIS
 * source through DbHelperSQL.QueryHIS and appends HTML rows to the public InfoList string. A
 * report is returned only when its card number or hospital number matches the card number held in
 * the session. On postbacks no query runs, so InfoList stays empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Web.weixin;
using SelraDex.DBUtility;
using System.Data.SqlClient;
using System.Data;
using SelraDex.Common;
using SelraDex.Model;
using Senparc.Weixin.MP.AdvancedAPIs;

namespace SelraDex.Web.chengshifuwu
{
    public partial class JCDetail : WeiXinPage
    {
        /// <summary>
        /// Read from the query string on every request, but used only on the first request.
        /// </summary>
        public string jcid = "";
        public string InfoList = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            jcid = MyCommFun.QueryString("jcid");
            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                hidjcid.Value = jcid;
                GetJJDetail(hidjcid.Value.ToString());
            }

        }
        protected void GetJJDetail(string jcid)
        {
            // The result items come from RIS_Result by ItemCode: BW gives jcbw, JCSJ gives jcqk,
            // JCJL gives jcjg and 总体描述 gives ztms. Each subquery must return at most one row, or
            // SQL Server raises an error. SubSysCode picks the report label, with '报告' as the
            // fallback. CONVERT style 112 gives the apply time as yyyymmdd digits, and quotes in
            // jcid are doubled.
            string strsql = @"SELECT  ins.InstName AS bglx ,
        CAST(ls.ApplyNo AS VARCHAR) AS bgid ,
        CONVERT(varchar(100), ls.ApplyTime, 112) as jcsj,
        ls.PatName AS hzxm ,
        ls.BedNo AS ch ,
        ls.ApplyDoctorName AS sqys ,
        ls.ReportDoctorName AS bgys ,
        ls.VerifyDoctorName AS shys ,
        '''' AS sfdx ,
        ( CASE ins.SubSysCode WHEN 'ris_cs' THEN '超声报告' WHEN 'ris_bl' THEN '病理报告'
        WHEN 'ris_fs' THEN '放射报告'
        WHEN 'ris_hy' THEN '核医报告'
        WHEN 'ris_jr' THEN '介入科报告'
        WHEN 'ris_nd' THEN '脑电报告'
        WHEN 'ris_nj' THEN '内镜报告'
        WHEN 'ris_xd' THEN '心电报告'
        ELSE '报告'
        END ) AS jcxm ,
        ( SELECT ItemResult
          FROM   RIS_Result
          WHERE     ApplyNo = ls.ApplyNo
                    AND ItemCode = 'BW'
        ) AS jcbw ,
        ( SELECT ItemResult
          FROM   RIS_Result
          WHERE     ApplyNo = ls.ApplyNo
                    AND ItemCode = 'JCSJ'
        ) AS jcqk ,
        ( SELECT  ItemResult
          FROM    RIS_Result
          WHERE   ApplyNo = ls.ApplyNo
                    AND ItemCode = 'JCJL'
        ) AS jcjg ,
	    ( SELECT ItemResult
          FROM    RIS_Result
          WHERE   ApplyNo = ls.ApplyNo
                    AND ItemCode = '总体描述'
        ) AS ztms ,
        CAST(ls.ApplyNo AS VARCHAR) AS id
FROM    ris_list ls ( NOLOCK )
        INNER JOIN instrument ins ( NOLOCK ) ON ls.ReportID = ins.InstID
WHERE ls.ApplyNo ='" + jcid.Replace("'", "''") + "' AND (ls.CardNo=@cardno OR ls.HospNo=@cardno) " + @" ORDER BY ls.ApplyNo desc";
            // With no card number in the session, DBNull is bound, the comparisons with NULL are
            // never true, and the page shows the "no result" header.
            DataTable dt = DbHelperSQL.QueryHIS(strsql, 3, "RIS", new SqlParameter("@cardno", Session[SessionCardNo] ?? DBNull.Value)).Tables[0];
            // Only the first row is rendered, even if several rows match.
            if (dt.Rows.Count > 0)
            {
                InfoList = InfoList + @"  <thead><tr><th colspan=""2""><font color=""#339ee2"">检查结果信息</font> </th></tr></thead>";
                InfoList = InfoList + @" <tbody><tr> <td><font color=""#339ee2""><b>检查编号</b></font></td><td>" + dt.Rows[0]["bgid"].ToString() + "</td></tr>";
                InfoList = InfoList + @" <tr><td><font color=""#339ee2""><b>报告姓名</b></font></td><td>" + dt.Rows[0]["hzxm"].ToString() + "</td></tr>";
                InfoList = InfoList + @" <tr><td><font color=""#339ee2""><b>检查类型</b></font></td><td>" + dt.Rows[0]["bglx"].ToString() + "</td></tr>";
                InfoList = InfoList + @" <tr><td> <font color=""#339ee2""><b>检查时间</b></font></td><td> " + dt.Rows[0]["jcsj"].ToString() + "</td></tr>";
                InfoList = InfoList + @" <tr><td><font color=""#339ee2""><b>检查项目</b></font></td><td>" + dt.Rows[0]["jcxm"].ToString() + "</td></tr>";
                InfoList = InfoList + @" <tr><td><font color=""#339ee2""><b>检查部位</b></font></td><td>" + dt.Rows[0]["jcbw"].ToString() + "</td></tr>";
                // NULL subquery results become "" through ToString, so each optional section
                // appears only when it has text.
                if (!string.IsNullOrEmpty(dt.Rows[0]["jcqk"].ToString()))
                {
                    InfoList = InfoList + @"  <tr><td  colspan=""2""><font color=""#339ee2""><b>检查情况</b></font></td></tr><tr ><td colspan=""2"">" + dt.Rows[0]["jcqk"].ToString() + "</td></tr>";
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["jcjg"].ToString()))
                {
                    InfoList = InfoList + @"  <tr><td  colspan=""2""><font color=""#339ee2""><b>检查结果</b></font></td></tr><tr ><td colspan=""2"">" + dt.Rows[0]["jcjg"].ToString() + "</td></tr>";
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["ztms"].ToString()))
                {
                    InfoList = InfoList + @" <tr><td  colspan=""2""><font color=""#339ee2""><b>总体描述</b></font></td></tr><tr><td  colspan=""2"">" + dt.Rows[0]["ztms"].ToString() + "</td></tr>";
                }
                InfoList += "</tbody>";
            }
            else
            {
                // With no rows, only a header is emitted and there is no tbody.
                InfoList = InfoList + @" <thead><tr><th><font color=""#339ee2"">没有查询到检查结果信息</font></th></tr></thead>";

            }
        }
    }
}

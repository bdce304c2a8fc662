/*
 * Lists examination reports for a card number taken from the query string. On first load the card
 * number and card type are copied into hidden fields, and GetJJList queries the "RIS" source for
 * report applications joined to their instrument. Each row whose status is 60 or higher becomes an
 * HTML list item linking to JCDetail.aspx. Rows are only rendered when the card number equals the
 * one held in session under SessionCardNo; otherwise a single "not found" item is added.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Model;
using SelraDex.BLL;
using System.Data;
using SelraDex.DBUtility;
using SelraDex.Common;
using SelraDex.Web.weixin;
namespace SelraDex.Web.chengshifuwu
{
    public partial class JCList : WeiXinPage
    {
        public string cardno = "";
        public string cardtype = "";
        /// <summary>
        /// Accumulates HTML list items during the request; it starts empty each time.
        /// </summary>
        public string InfoList = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, so cardno is set before GetJJList uses
            // it.
            cardno = MyCommFun.QueryString("cardno");
            cardtype = MyCommFun.QueryString("cardtype");
            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                hidCardNo.Value = cardno;
                hidcardtype.Value = cardtype;
                GetJJList(hidCardNo.Value.ToString(), hidcardtype.Value.ToString());
            }
        }
        protected void GetJJList(string cadno, string cardtype)
        {
            // Each row carries the application number twice (bgid and id), the apply time in style
            // 112 (yyyymmdd digits), a report label chosen from SubSysCode, and three results
            // fetched by ItemCode BW, JCSJ and JCJL through correlated subqueries.
            string sql = @"SELECT  ins.InstName AS bglx ,  CAST(ls.ApplyNo AS VARCHAR) AS bgid ,  
CONVERT(varchar(100), ls.ApplyTime, 112) as jcsj,  ls.PatName AS hzxm ,  ls.BedNo AS ch ,  
ls.ApplyDoctorName AS sqys ,  ls.ReportDoctorName AS bgys ,  ls.VerifyDoctorName AS shys ,  '''' AS sfdx ,  
( CASE ins.SubSysCode  WHEN 'ris_cs' THEN '超声报告' WHEN 'ris_bl' THEN '病理报告'  WHEN 'ris_fs' THEN '放射报告'
WHEN 'ris_hy' THEN '核医报告'  WHEN 'ris_jr' THEN '介入科报告'  WHEN 'ris_nd' THEN '脑电报告'  
WHEN 'ris_nj' THEN '内镜报告'  WHEN 'ris_xd' THEN '心电报告'  ELSE '报告'  END ) AS jcxm ,  
( SELECT ItemResult  FROM RIS_Result  WHERE     ApplyNo = ls.ApplyNo   AND ItemCode = 'BW'  
) AS jcbw ,  ( SELECT ItemResult  FROM RIS_Result  WHERE ApplyNo = ls.ApplyNo  AND ItemCode = 'JCSJ'  
) AS jcqk ,  ( SELECT  ItemResult  FROM RIS_Result  WHERE  ApplyNo = ls.ApplyNo  
AND ItemCode = 'JCJL'  ) AS jcjg ,  CAST(ls.ApplyNo AS VARCHAR) AS id  ,ls.Status as zhuangtai 
FROM    ris_list ls ( NOLOCK )  INNER JOIN instrument ins ( NOLOCK ) ON ls.ReportID = ins.InstID ";

            // A card type equal to "住院号" filters on HospNo; any other value, including empty,
            // filters on CardNo.
            if (hidcardtype.Value.ToString() == "住院号")
            {
                // A null cardno becomes an empty string, and single quotes are doubled so the
                // value stays inside the SQL string literal.
                sql += "WHERE ls.HospNo ='" + (cardno ?? "").Replace("'", "''") + "'  ORDER BY ls.ApplyNo desc";
            }
            else
            {
                sql += "WHERE ls.CardNo ='" + (cardno ?? "").Replace("'", "''") + "'  ORDER BY ls.ApplyNo desc";
            }
            DataTable dt = DbHelperSQL.QueryHIS(sql, 3, "RIS").Tables[0];
            // When rows exist but the session card differs, the "not found" item is shown, the
            // same as when there are no rows.
            if (dt.Rows.Count > 0 && cardno == (Session[SessionCardNo] as string))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Status 60 is shown and 59 is skipped. A null or non-numeric status makes
                    // Convert.ToInt32 throw. If every row is below 60, InfoList stays empty rather
                    // than showing the "not found" item.
                    if (Convert.ToInt32(dt.Rows[i]["zhuangtai"].ToString()) >= 60)
                    { 
                    InfoList += "<li class=\"ui-border-t\" data-href=\"JCDetail.aspx?jcid=" + dt.Rows[i]["bgid"].ToString() + "\">" + dt.Rows[i]["bglx"].ToString() + "检查[序号<font color=\"#339ee2\">" + dt.Rows[i]["bgid"].ToString() + "</font>时间<font color=\"#339ee2\">" + dt.Rows[i]["jcsj"].ToString() + "</font>]</li>";
                }
                }
            }
            else
            {
                InfoList += "<li class=\"ui-border-t\" data-href=\"#\">没有查询到检查报告</li>";
            }
        }
    }
}

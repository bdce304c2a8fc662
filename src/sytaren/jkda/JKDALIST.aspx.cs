/*
 * Builds the HTML for a list of one patient card's visits and reports, plus a bottom menu of
 * links. Page_Load reads wid, openid and cardname from the query string, copies them into hidden
 * fields on first load, then calls GetJJList and builds BottomMenu. GetJJList finds the
 * YY_UserMain rows for the openid and the YY_UserDetail cards with the requested card name under
 * those users. For each card it queries the HIS, RIS and LIS sources through DbHelperSQL.QueryHIS,
 * keyed by wid. It puts every result into one six-column table, sorts it by Time text in
 * descending order, and appends one list item per row to InfoList. GetJJList reads the card name
 * and wid from the hidden fields, so Page_Load must fill them before the call.
 */
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.BLL;
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;
namespace SelraDex.Web.sytaren.jkda
{
    /// <summary>
    /// 集中查询检查检验列表
    /// </summary>
    public partial class JKDALIST : weixin.WeiXinPage
    {
        /// <summary>
        /// Query-string values, re-read on every request; the hidden fields below carry the same
        /// values into the markup.
        /// </summary>
        public string openid = "";
        public int wid = 0;
        //查验患者类别：本人，家人
        public string cardname = "";
        //查验卡类型：就诊卡、医保卡等
        public string cardtype = "";
        //就诊信息列表
        public string InfoList = "";
        //底部菜单
        public string BottomMenu = "";
        /// <summary>
        /// Everything after the query-string reads runs only on the first load, so on a postback
        /// InfoList and BottomMenu stay empty.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Called before any query value is read.
            OnlyWeiXinLook();//微信访问
            // Read through MyCommFun.RequestInt; the result is later turned back into text and
            // parsed with Convert.ToInt32 for each QueryHIS call.
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardname = MyCommFun.QueryString("cardname");
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidCardNo.Value = cardname;
                // Runs after the three hidden fields are set, because GetJJList reads the card
                // name from hidCardNo and the wid from hidwid rather than from its own arguments.
                GetJJList(hidopenid.Value.ToString(), hidCardNo.Value.ToString());
                //底部菜单
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + ScriptUrlArg(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlArg(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }
        /// <summary>
        /// Encodes a value for use as a query argument inside an HTML attribute: it URL-encodes
        /// first, then HTML-attribute-encodes the result. Null becomes an empty string.
        /// </summary>
        private static string UrlArg(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(value ?? ""));
        }
        /// <summary>
        /// Encodes a value for the innermost context first: URL encoding for the query string, then
        /// JavaScript string escaping for the onclick script, then HTML attribute encoding for the
        /// attribute that holds the script. Null becomes an empty string.
        /// </summary>
        private static string ScriptUrlArg(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value ?? "")));
        }
        /// <summary>
        /// Doubles every single quote so the value can sit between single quotes in the
        /// concatenated T-SQL below. For example, O'Neil becomes O''Neil. Null becomes an empty
        /// string.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }
        /// <summary>
        /// Gathers the visit and report rows for every matching card into dt1 and renders them into
        /// InfoList. It adds nothing at all when the openid has no YY_UserMain row. It adds a
        /// single "no records" item when no card matches.
        /// </summary>
        protected void GetJJList(string openid, string cardname)
        {
            // Common row shape for every source. The patid column holds the report id for RIS and
            // LIS rows. att1 and att2 carry the keys each detail link needs, and stay empty for
            // reports.
            DataTable dt1 = new DataTable();
            DataColumn dc1 = new DataColumn("patid", typeof(string));
            DataColumn dc2 = new DataColumn("Time", typeof(string));
            DataColumn dc3 = new DataColumn("ksmc", typeof(string));
            DataColumn dc4 = new DataColumn("jztype", typeof(string));
            DataColumn dc5 = new DataColumn("att1", typeof(string));
            DataColumn dc6 = new DataColumn("att2", typeof(string));
            dt1.Columns.Add(dc1);
            dt1.Columns.Add(dc2);
            dt1.Columns.Add(dc3);
            dt1.Columns.Add(dc4);
            dt1.Columns.Add(dc5);
            dt1.Columns.Add(dc6);
            //查询出此用户下的所有用户信息
            var sql = "SELECT     id, wid, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu FROM  YY_UserMain  WHERE openid=@openid";
            DataTable dtuser = DbHelperSQL.Query(sql, new SqlParameter("@openid", (object)openid ?? DBNull.Value)).Tables[0];
            if (dtuser.Rows.Count > 0)
            {
                // Turns the user ids into an IN clause. For example, ids 5 and 9 give "and mainid
                // in (5,9,", and the trailing comma is then dropped. The Rows.Count check above
                // means there is always at least one comma to drop.
                string mid = "and mainid in (";
                for (int i = 0; i < dtuser.Rows.Count; i++)
                {
                    mid = mid + dtuser.Rows[i]["id"].ToString() + ",";
                }
                mid = mid.Substring(0, mid.Length - 1);
                mid += ")";
                var sql1 = @"SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel
FROM         YY_UserDetail where cardname=@cardname " + mid;
                // The card name is taken from hidCardNo, not from the cardname parameter.
                DataTable dtcard = DbHelperSQL.Query(sql1, new SqlParameter("@cardname", (object)hidCardNo.Value.ToString() ?? DBNull.Value)).Tables[0];
                if (dtcard.Rows.Count > 0)
                {
                    for (int j = 0; j < dtcard.Rows.Count; j++)
                    {
                        // Cards of type 就诊卡 or 医保卡 are searched by card number. Cards of type 住院号
                        // are searched by hospital number in the branch further down. Any other
                        // card type adds no rows.
                        if (dtcard.Rows[j]["cardtype"].ToString() == "就诊卡" || dtcard.Rows[j]["cardtype"].ToString() == "医保卡")
                        {
                            // Current outpatient registrations for the card, filtered to jlzt '0'.
                            // Each one becomes a 门诊 row with jssjh in att1 and xh in att2, which
                            // the MZCFDetail link needs.
                            var sql2 = "select v.patid,v.xh,v.jssjh,ghrq,v.ksmc,v.ysmc from VW_GHZDK AS v,SF_BRXXK AS b WHERE v.patid=b.patid and b.cardno='" + SqlText(dtcard.Rows[j]["cardno"].ToString()) + "' and v.jlzt='0'";
                            DataTable dt = DbHelperSQL.QueryHIS(sql2, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                            for (int hz = 0; hz < dt.Rows.Count; hz++)
                            {
                                DataRow dr1 = dt1.NewRow();
                                dr1["patid"] = dt.Rows[hz]["patid"].ToString();
                                dr1["Time"] = dt.Rows[hz]["ghrq"].ToString(); ;
                                dr1["ksmc"] = dt.Rows[hz]["ksmc"].ToString();
                                dr1["jztype"] = "门诊";
                                dr1["att1"] = dt.Rows[hz]["jssjh"].ToString();
                                dr1["att2"] = dt.Rows[hz]["xh"].ToString();
                                dt1.Rows.Add(dr1);
                            }
                            // Same columns and filter as the query above, but read from GH_NGHZDK.
                            // These rows get the jztype 门诊历史 so they link to MZCFLSDetail instead.
                            var sql5 = "select v.patid,v.xh,v.jssjh,ghrq,v.ksmc,v.ysmc from THIS4_HIS.dbo.GH_NGHZDK AS v,SF_BRXXK AS b  WHERE v.patid=b.patid and b.cardno='" + SqlText(dtcard.Rows[j]["cardno"].ToString()) + "' and v.jlzt='0'";
                            DataTable dt2 = DbHelperSQL.QueryHIS(sql5, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                            for (int hz = 0; hz < dt2.Rows.Count; hz++)
                            {
                                DataRow dr1 = dt1.NewRow();
                                dr1["patid"] = dt2.Rows[hz]["patid"].ToString();
                                dr1["Time"] = dt2.Rows[hz]["ghrq"].ToString(); ;
                                dr1["ksmc"] = dt2.Rows[hz]["ksmc"].ToString();
                                dr1["jztype"] = "门诊历史";
                                dr1["att1"] = dt2.Rows[hz]["jssjh"].ToString();
                                dr1["att2"] = dt2.Rows[hz]["xh"].ToString();
                                dt1.Rows.Add(dr1);
                            }
                            //检查检验
                            string sqlRIS = @"SELECT  ins.InstName AS bglx ,  CAST(ls.ApplyNo AS VARCHAR) AS bgid ,  
REPLACE(REPLACE(CONVERT(varchar(100), ls.ApplyTime, 20),'-',''),' ','') as jcsj,  ls.PatName AS hzxm ,  ls.BedNo AS ch ,  
ls.ApplyDoctorName AS sqys ,  ls.ReportDoctorName AS bgys ,  ls.VerifyDoctorName AS shys ,  '''' AS sfdx ,  
( CASE ins.SubSysCode  WHEN 'ris_cs' THEN '超声报告' WHEN 'ris_bl' THEN '病理报告'  WHEN 'ris_fs' THEN '放射报告'
WHEN 'ris_hy' THEN '核医报告'  WHEN 'ris_jr' THEN '介入科报告'  WHEN 'ris_nd' THEN '脑电报告'  
WHEN 'ris_nj' THEN '内镜报告'  WHEN 'ris_xd' THEN '心电报告'  ELSE '报告'  END ) AS jcxm ,  
( SELECT ItemResult  FROM RIS_Result  WHERE     ApplyNo = ls.ApplyNo   AND ItemCode = 'BW'  
) AS jcbw ,  ( SELECT ItemResult  FROM RIS_Result  WHERE ApplyNo = ls.ApplyNo  AND ItemCode = 'JCSJ'  
) AS jcqk ,  ( SELECT  ItemResult  FROM RIS_Result  WHERE  ApplyNo = ls.ApplyNo  
AND ItemCode = 'JCJL'  ) AS jcjg ,  CAST(ls.ApplyNo AS VARCHAR) AS id  ,ls.Status as zhuangtai 
FROM    ris_list ls ( NOLOCK )  INNER JOIN instrument ins ( NOLOCK ) ON ls.ReportID = ins.InstID WHERE ls.CardNo ='" + SqlText(dtcard.Rows[j]["cardno"].ToString()) + "' and ls.Status>=60  ORDER BY ls.ApplyNo desc";
                            // Only RIS entries with Status of 60 or more, matched on CardNo, are
                            // returned.
                            DataTable dt8 = DbHelperSQL.QueryHIS(sqlRIS, Convert.ToInt32(hidwid.Value.ToString()), "RIS").Tables[0];
                            if (dt8.Rows.Count > 0)
                            {
                                for (int hz = 0; hz < dt8.Rows.Count; hz++)
                                {
                                    DataRow dr7 = dt1.NewRow();
                                    dr7["patid"] = dt8.Rows[hz]["bgid"].ToString();
                                    dr7["Time"] = dt8.Rows[hz]["jcsj"].ToString();
                                    // A null BW result becomes "" through ToString. In that case,
                                    // or when the result is 模板, the instrument name is shown
                                    // instead of the body part.
                                    if (dt8.Rows[hz]["jcbw"].ToString() == ""||dt8.Rows[hz]["jcbw"].ToString()=="模板")
                                    {
                                        dr7["ksmc"] = dt8.Rows[hz]["bglx"].ToString();
                                    }
                                    else
                                    {
                                        dr7["ksmc"] = dt8.Rows[hz]["jcbw"].ToString();
                                    }
                                    // The jztype is chosen from the instrument name. Any name
                                    // containing 体检 becomes a 体检 row, and every other name becomes
                                    // 检查. Both kinds later link to JJDetail.
                                    if (dt8.Rows[hz]["bglx"].ToString().Contains("体检"))
                                    {
                                        dr7["jztype"] = "体检";
                                    }
                                    else
                                    {
                                        dr7["jztype"] = "检查";
                                    }
                                    dr7["att1"] = "";
                                    dr7["att2"] = "";
                                    dt1.Rows.Add(dr7);
                                }

                            }
                            // LIS reports with Status of 4 or more, matched on CardNo and ordered
                            // by receive time. The time text is reshaped the same way as the RIS
                            // time.
                            string sqlLis = @" select e.ExamName+'报告' as bglx,CAST(a.ApplyNo AS VARCHAR) as bgid  ,REPLACE(REPLACE(CONVERT(varchar(100), a.ReceiveTime, 20),'-',''),' ','') as jcsj,a.Status as zhuangtai
   from Lis_List as a
   INNER JOIN dbo.Lis_Instrument d  (nolock) ON d.InstID=a.InstID          
INNER JOIN dbo.Lis_ExamClass e  (nolock) ON e.ExamCode=d.ExamCode where  a.CardNo = '" + SqlText(dtcard.Rows[j]["cardno"].ToString()) + "' and a.Status>=4  order by  a.ReceiveTime desc";
                            DataTable dt9 = DbHelperSQL.QueryHIS(sqlLis, Convert.ToInt32(hidwid.Value.ToString()), "LIS").Tables[0];
                            if (dt9.Rows.Count > 0)
                            {
                                for (int hz = 0; hz < dt9.Rows.Count; hz++)
                                {
                                    DataRow dr7 = dt1.NewRow();
                                    dr7["patid"] = dt9.Rows[hz]["bgid"].ToString();
                                    dr7["Time"] = dt9.Rows[hz]["jcsj"].ToString();
                                    dr7["ksmc"] = dt9.Rows[hz]["bglx"].ToString();
                                    dr7["jztype"] = "检验";
                                    dr7["att1"] = "";
                                    dr7["att2"] = "";
                                    dt1.Rows.Add(dr7);
                                }
                            }
                        }
                        // A card of this type is its hospital number, so the queries below match
                        // on blh and HospNo instead of CardNo.
                        if (dtcard.Rows[j]["cardtype"].ToString() == "住院号")
                        {
                            //先绑定在院的住院信息
                            var sql2 = "select s.syxh,s.ryrq,d.name,s.blh,'' from ZY_BRSYK AS s,ZY_BQDMK as d where s.bqdm=d.id and s.blh='" + SqlText(dtcard.Rows[j]["cardno"].ToString()) + "' and s.brzt!='9' order by syxh desc";
                            // Only the first row is used. Because of the syxh desc ordering, that
                            // is the highest syxh among stays whose brzt is not '9'. Its blh goes
                            // into att1 for the ZYFYList link.
                            DataTable dt1a = DbHelperSQL.QueryHIS(sql2, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                            if (dt1a.Rows.Count > 0)
                            {
                                DataRow dr1 = dt1.NewRow();
                                dr1["patid"] = dt1a.Rows[0]["syxh"].ToString();
                                dr1["Time"] = dt1a.Rows[0]["ryrq"].ToString(); ;
                                dr1["ksmc"] = dt1a.Rows[0]["name"].ToString();
                                dr1["jztype"] = "住院";
                                dr1["att1"] = dt1a.Rows[0]["blh"].ToString();
                                dr1["att2"] = "";
                                dt1.Rows.Add(dr1);
                            }

                            //检查检验
                            string sqlRIS = @"SELECT  ins.InstName AS bglx ,  CAST(ls.ApplyNo AS VARCHAR) AS bgid ,  
REPLACE(REPLACE(CONVERT(varchar(100), ls.ApplyTime, 20),'-',''),' ','') as jcsj,  ls.PatName AS hzxm ,  ls.BedNo AS ch ,  
ls.ApplyDoctorName AS sqys ,  ls.ReportDoctorName AS bgys ,  ls.VerifyDoctorName AS shys ,  '''' AS sfdx ,  
( CASE ins.SubSysCode  WHEN 'ris_cs' THEN '超声报告' WHEN 'ris_bl' THEN '病理报告'  WHEN 'ris_fs' THEN '放射报告'
WHEN 'ris_hy' THEN '核医报告'  WHEN 'ris_jr' THEN '介入科报告'  WHEN 'ris_nd' THEN '脑电报告'  
WHEN 'ris_nj' THEN '内镜报告'  WHEN 'ris_xd' THEN '心电报告'  ELSE '报告'  END ) AS jcxm ,  
( SELECT ItemResult  FROM RIS_Result  WHERE     ApplyNo = ls.ApplyNo   AND ItemCode = 'BW'  
) AS jcbw ,  ( SELECT ItemResult  FROM RIS_Result  WHERE ApplyNo = ls.ApplyNo  AND ItemCode = 'JCSJ'  
) AS jcqk ,  ( SELECT  ItemResult  FROM RIS_Result  WHERE  ApplyNo = ls.ApplyNo  
AND ItemCode = 'JCJL'  ) AS jcjg ,  CAST(ls.ApplyNo AS VARCHAR) AS id  ,ls.Status as zhuangtai 
FROM    ris_list ls ( NOLOCK )  INNER JOIN instrument ins ( NOLOCK ) ON ls.ReportID = ins.InstID WHERE ls.HospNo ='" + SqlText(dtcard.Rows[j]["cardno"].ToString()) + "' and ls.Status>=60  ORDER BY ls.ApplyNo desc";
                            // Same RIS query and row mapping as in the card branch, but matched on
                            // ls.HospNo.
                            DataTable dt8 = DbHelperSQL.QueryHIS(sqlRIS, Convert.ToInt32(hidwid.Value.ToString()), "RIS").Tables[0];
                            if (dt8.Rows.Count > 0)
                            {
                                for (int hz = 0; hz < dt8.Rows.Count; hz++)
                                {
                                    DataRow dr7 = dt1.NewRow();
                                    dr7["patid"] = dt8.Rows[hz]["bgid"].ToString();
                                    dr7["Time"] = dt8.Rows[hz]["jcsj"].ToString();
                                    if (dt8.Rows[hz]["jcbw"].ToString() == "" || dt8.Rows[hz]["jcbw"].ToString() == "模板")
                                    {
                                        dr7["ksmc"] = dt8.Rows[hz]["bglx"].ToString();
                                    }
                                    else
                                    {
                                        dr7["ksmc"] = dt8.Rows[hz]["jcbw"].ToString();
                                    }
                                    if (dt8.Rows[hz]["bglx"].ToString().Contains("体检"))
                                    {
                                        dr7["jztype"] = "体检";
                                    }
                                    else
                                    {
                                        dr7["jztype"] = "检查";
                                    }
                                    dr7["att1"] = "";
                                    dr7["att2"] = "";
                                    dt1.Rows.Add(dr7);
                                }

                            }
                            string sqlLis = @" select e.ExamName+'报告' as bglx,CAST(a.ApplyNo AS VARCHAR) as bgid  ,REPLACE(REPLACE(CONVERT(varchar(100), a.ReceiveTime, 20),'-',''),' ','') as jcsj,a.Status as zhuangtai
   from Lis_List as a
   INNER JOIN dbo.Lis_Instrument d  (nolock) ON d.InstID=a.InstID          
INNER JOIN dbo.Lis_ExamClass e  (nolock) ON e.ExamCode=d.ExamCode where  a.HospNo = '" + SqlText(dtcard.Rows[j]["cardno"].ToString()) + "' and a.Status>=4  order by  a.ReceiveTime desc";
                            // Same LIS query and mapping as in the card branch, but matched on
                            // a.HospNo.
                            DataTable dt9 = DbHelperSQL.QueryHIS(sqlLis, Convert.ToInt32(hidwid.Value.ToString()), "LIS").Tables[0];
                            if (dt9.Rows.Count > 0)
                            {
                                for (int hz = 0; hz < dt9.Rows.Count; hz++)
                                {
                                    DataRow dr7 = dt1.NewRow();
                                    dr7["patid"] = dt9.Rows[hz]["bgid"].ToString();
                                    dr7["Time"] = dt9.Rows[hz]["jcsj"].ToString();
                                    dr7["ksmc"] = dt9.Rows[hz]["bglx"].ToString();
                                    dr7["jztype"] = "检验";
                                    dr7["att1"] = "";
                                    dr7["att2"] = "";
                                    dt1.Rows.Add(dr7);
                                }
                            }
                        }
                    }
                    // Time is a string column, so rows are ordered by text, not by date value.
                    // ToTable returns a new table in the view's sorted order, and the loop reads
                    // from that table.
                    dt1.DefaultView.Sort = "Time desc";
                    DataTable dt11 = dt1.DefaultView.ToTable();
                    // Each jztype value goes to a different detail page with its own query
                    // arguments. A row with any other jztype is skipped.
                    for (int hz = 0; hz < dt11.Rows.Count; hz++)
                    {
                        if (dt11.Rows[hz]["jztype"].ToString() == "门诊")
                        {
                            InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"MZCFDetail.aspx?patid=" + dt11.Rows[hz]["patid"].ToString() + "&openid=" + UrlArg(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "&jssjh=" + dt11.Rows[hz]["att1"].ToString() + "&xh=" + dt11.Rows[hz]["att2"].ToString() + "\"><div class=\"ui-list-info\"><h4>[" + dt11.Rows[hz]["jztype"].ToString() + "]<font color=\"#339ee2\">" + dt11.Rows[hz]["Time"].ToString() + "</font></h4></div><div class=\"ui-list-action\">" + dt11.Rows[hz]["ksmc"].ToString() + "</div></li>";
                        }
                        if (dt11.Rows[hz]["jztype"].ToString() == "门诊历史")
                        {
                            // Substring(0, 2) shortens 门诊历史 to 门诊, so historical and current
                            // outpatient rows show the same bracketed label.
                            InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"MZCFLSDetail.aspx?patid=" + dt11.Rows[hz]["patid"].ToString() + "&openid=" + UrlArg(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "&jssjh=" + dt11.Rows[hz]["att1"].ToString() + "&xh=" + dt11.Rows[hz]["att2"].ToString() + "\"><div class=\"ui-list-info\"><h4>[" + dt11.Rows[hz]["jztype"].ToString().Substring(0, 2) + "]<font color=\"#339ee2\">" + dt11.Rows[hz]["Time"].ToString() + "</font></h4></div><div class=\"ui-list-action\">" + dt11.Rows[hz]["ksmc"].ToString() + "</div></li>";
                        }
                        if (dt11.Rows[hz]["jztype"].ToString() == "住院")
                        {
                            // The link passes the blh from att1 as cardno, not the syxh stored in
                            // patid.
                            InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"../chaxun/ZYFYList.aspx?cardno=" + dt11.Rows[hz]["att1"].ToString() + "&openid=" + UrlArg(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "&cardtype='6'\"><div class=\"ui-list-info\"><h4>[" + dt11.Rows[hz]["jztype"].ToString() + "]<font color=\"#339ee2\">" + dt11.Rows[hz]["Time"].ToString() + "</font></h4></div><div class=\"ui-list-action\">" + dt11.Rows[hz]["ksmc"].ToString() + "</div></li>";
                        }
                        if (dt11.Rows[hz]["jztype"].ToString() == "检验")
                        {
                            // For 检验 and 检查 rows, patid holds the report's bgid, which is passed
                            // as jcid.
                            InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"../chaxun/JYDetail.aspx?jcid=" + dt11.Rows[hz]["patid"].ToString() + "&openid=" + UrlArg(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "\"><div class=\"ui-list-info\"><h4>[" + dt11.Rows[hz]["jztype"].ToString() + "]<font color=\"#339ee2\">" + dt11.Rows[hz]["Time"].ToString() + "</font></h4></div><div class=\"ui-list-action\">" + dt11.Rows[hz]["ksmc"].ToString() + "</div></li>";
                        }
                        if (dt11.Rows[hz]["jztype"].ToString() == "检查" || dt11.Rows[hz]["jztype"].ToString() == "体检")
                        {
                            InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"../chaxun/JJDetail.aspx?jcid=" + dt11.Rows[hz]["patid"].ToString() + "&openid=" + UrlArg(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "\"><div class=\"ui-list-info\"><h4>[" + dt11.Rows[hz]["jztype"].ToString() + "]<font color=\"#339ee2\">" + dt11.Rows[hz]["Time"].ToString() + "</font></h4></div><div class=\"ui-list-action\">" + dt11.Rows[hz]["ksmc"].ToString() + "</div></li>";
                        }
                    }
                }
                else
                {
                    // This branch runs when users exist for the openid but none of their cards has
                    // the requested card name.
                    InfoList = InfoList + "<li class=\"ui-border-t\" data-href=\"#\">没有查询到相关记录</li>";
                }
            }
        }
    }
}

/*
 * Lists the doctors scheduled in one department on one date as linked HTML blocks. Each load reads
 * wid, openid, kscode and zxrq from the query string. On first load, GetAllYS queries the HIS
 * schedule tables for the doctors. For each doctor, GetYSInfo appends one block per YY_Person row
 * whose remark equals the doctor id, or one placeholder block if there is none. Every block links
 * to ysdetail.aspx with ysid, zxsj, ksmc, wid, openid and ksdm.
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
using SelraDex.Common;
using SelraDex.Web.weixin;

namespace SelraDex.Web.chengshifuwu
{
    public partial class yslist : WeiXinPage
    {
        #region 参数
        public string ksmc = "";
        /// <summary>
        /// Holds the generated HTML, built up by GetYSInfo during CreateYSJianjie.
        /// </summary>
        public string stryslist = "";
        string ksdm = "";
        string zxrq = "";

        public int wid = 0;
        public string ysxingming = "";
        public string openid = "";
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            // Cleared on each load so blocks from an earlier render are not appended again.
            stryslist = "";
            wid = MyCommFun.RequestInt("wid");

            openid = Common.MyCommFun.QueryString("openid");
            ksdm = MXRequest.GetQueryString("kscode");
            zxrq = MXRequest.GetQueryString("zxrq");
            if (!IsPostBack)
            {
                CreateYSJianjie();
            }
        }
        protected DataTable GetAllYS(string zxrq, string ksid)
        {
            string safeZxrq = (zxrq ?? "").Replace("'", "''");
            string safeKsid = (ksid ?? "").Replace("'", "''");
            // Using the same date at both ends of BETWEEN matches exactly that zxrq. DISTINCT
            // removes repeated doctor rows from the joins, and only schedule details with a
            // matching GH_YY_PBZBMX_HX row where jlzt=0 are kept.
            string sql = @"select distinct c.id,c.name,c.zc_mc,'',c.ks_id,c.ks_mc,c.zglb,c.py,c.wb,e.xmdj,f.xmdj,b.zxrq  
from GH_YY_PBZB a(nolock) inner join GH_YY_PBZBMX b(nolock)  on a.pbzbid = b.pbzbid  
                          inner join YY_ZGBMK c(nolock) on a.pbkm = c.id  
                          inner join YY_SFXXMK e(nolock) on b.ghfdm=e.id  
                          inner join YY_SFXXMK f(nolock) on b.zlfdm=f.id   
                          inner join GH_YY_PBZBMX_HX g (nolock) on b.pbmxid=g.pbmxid and g.jlzt=0  
                          inner join YY_KSBMK i (nolock) on (c.ks_id=i.id and i.yydm='01')  
where b.zxrq between '" + safeZxrq + "' and '" + safeZxrq + "'  and a.pbkmlx = 0 and b.jlzt=0  and ks_id='" + safeKsid + "'";
            DataTable dt = DbHelperSQL.QueryHIS(sql, wid, "HIS").Tables[0];
            return dt;
        }
        protected void CreateYSJianjie()
        {
            DataTable dt = GetAllYS(zxrq, ksdm);
            if (dt.Rows.Count > 0)
            {
                // ksmc and ysxingming are overwritten on each row, so after the loop they hold the
                // last doctor's values.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ksmc = dt.Rows[i]["ks_mc"].ToString();
                    ysxingming = dt.Rows[i]["name"].ToString();
                    GetYSInfo(dt.Rows[i]["id"].ToString(), ksmc, ysxingming);

                }

            }
        }
        protected void GetYSInfo(string ysdm, string ksmc, string ysxm)
        {
            // These locals hide the fields of the same names and hold URL-encoded copies for the
            // links.
            string zxrq = HttpUtility.UrlEncode(this.zxrq ?? "");
            string ksdm = HttpUtility.UrlEncode(this.ksdm ?? "");
            string openid = HttpUtility.UrlEncode(this.openid ?? "");
            string strSql = @"SELECT     id, wid, zjname, sex, zhicheng, sskeshi, touxiang, iszhuanjia, jianjie, jieshao, shanchanglingyu, isdel, remark, add_time, createid, sort_id
FROM         YY_Person  where remark='" + (ysdm ?? "").Replace("'", "''") + "'";
            // Profile rows come from the database behind DbHelperSQL.Query, not from the HIS
            // connection used for the schedule.
            DataTable dt = DbHelperSQL.Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Each YY_Person row with this remark adds its own block, so two profiles sharing
                // one doctor id produce two entries.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    stryslist += "<dl><dt><a href=\"ysdetail.aspx?ysid=" + ysdm + "&zxsj=" + zxrq + "&ksmc=" + ksmc + "&wid=" + wid + "&openid=" + openid + "&ksdm=" + ksdm + "\" class=\"img\"><img src=\"" + dt.Rows[i]["touxiang"].ToString() + "\" alt=\"" + dt.Rows[i]["zjname"].ToString() + "\" title=\"" + dt.Rows[i]["zjname"].ToString() + "\"></a></dt><dd><h4><a href=\"ysdetail.aspx?ysid=" + ysdm + "&zxsj=" + zxrq + "&ksmc=" + ksmc + "&wid=" + wid + "&openid=" + openid + "&ksdm=" + ksdm + "\">" +
                      dt.Rows[i]["zjname"].ToString() + "</a></h4><p>" + dt.Rows[i]["jianjie"].ToString() + "…<a href=\"ysdetail.aspx?ysid=" + ysdm + "&zxsj=" + zxrq + "&ksmc=" + ksmc + "&wid=" + wid + "&openid=" + openid + "&ksdm=" + ksdm + "\">【详细】</a></p></dd></dl>";
                }
            }
            else
            {

                // ysxingming holds the same name as ysxm here, because CreateYSJianjie sets it
                // just before each call.
                stryslist += "<dl><dt><a href=\"ysdetail.aspx?ysid=" + ysdm + "&zxsj=" + zxrq + "&ksmc=" + ksmc + "&wid=" + wid + "&openid=" + openid + "&ksdm=" + ksdm + "\" class=\"img\"><img src=\"/upload/comm/notfound.jpg\" alt=\"" + ysxm + "\" title=\"" + ysxm + "\"></a></dt><dd><h4><a href=\"ysdetail.aspx?ysid=" + ysdm + "&zxsj=" + zxrq + "&ksmc=" + ksmc + "&wid=" + wid + "&openid=" + openid + "&ksdm=" + ksdm + "\">" +
                      ysxingming + "</a></h4><p>暂无简介…<a href=\"ysdetail.aspx?ysid=" + ysdm + "&zxsj=" + zxrq + "&ksmc=" + ksmc + "&wid=" + wid + "&openid=" + openid + "&ksdm=" + ksdm + "\">【详细】</a></p></dd></dl>";
            }
        }
    }
}

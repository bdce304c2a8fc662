/*
 * Builds the HTML for a list of the doctors scheduled in one department on one date, plus a bottom
 * menu, for a page opened inside WeiXin. GetAllYS reads the schedule from the HIS database and
 * CreateYSJianjie walks its rows. For each row, GetYSInfo looks the doctor up in YY_Person by
 * remark and appends markup to the yslist field. The query values are read on every request, but
 * the list and menu are built only on the first one.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YSList : SelraDex.Web.weixin.WeiXinPage
    {
        /// <summary>
        /// Department code from the kscode query value, used in the schedule filter and in each
        /// detail link.
        /// </summary>
        private string ksdm = "";
        /// <summary>
        /// Date from zxrq; it is both ends of the BETWEEN, so exactly that one date is matched.
        /// </summary>
        private string zxrq = "";
        public string ksmc = "";
        public string yslist = "";
        public int wid = 0;
        public string ysxingming = "";
       public string openid = "";
       public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            // Reset on each request so earlier markup is never appended to.
            yslist = "";
            wid = SelraDex.Common.MyCommFun.RequestInt("wid");
            openid = SelraDex.Common.MyCommFun.QueryString("openid");
            ksdm = SelraDex.Common.MXRequest.GetQueryString("kscode");           
            zxrq = SelraDex.Common.MXRequest.GetQueryString("zxrq");           
            if (!IsPostBack)
            {
                CreateYSJianjie();
                // openid goes through UrlText because it lands inside a single-quoted JavaScript
                // string.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid="+UrlText(openid)+"&wid="+wid+"'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid="+wid+"\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlText(openid) + "\">手机预约</a></li>";
                BottomMenu +="<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        /// <summary>
        /// Doubles single quotes for SQL string literals; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// URL-encodes, then turns any remaining apostrophe into %27 so the value cannot close a
        /// single-quoted string in href or onclick attributes.
        /// </summary>
        private static string UrlText(string value)
        {
            return value == null ? "" : HttpUtility.UrlEncode(value).Replace("'", "%27");
        }
       
        protected System.Data.DataTable GetAllYS(string zxrq, string ksid)
        {
            // DISTINCT keeps one row per distinct set of selected columns, so a doctor with
            // several schedule lines that day appears once unless the fee or other selected fields
            // differ.
            string sql="select distinct c.id,c.name,c.zc_mc,'',c.ks_id,c.ks_mc,c.zglb,c.py,c.wb,e.xmdj,f.xmdj,b.zxrq  \r\nfrom GH_YY_PBZB a(nolock) inner join GH_YY_PBZBMX b(nolock)  on a.pbzbid = b.pbzbid  \r\n                          inner join YY_ZGBMK c(nolock) on a.pbkm = c.id  \r\n                          inner join YY_SFXXMK e(nolock) on b.ghfdm=e.id  \r\n                          inner join YY_SFXXMK f(nolock) on b.zlfdm=f.id   \r\n                          inner join GH_YY_PBZBMX_HX g (nolock) on b.pbmxid=g.pbmxid and g.jlzt=0  \r\n                          inner join YY_KSBMK i (nolock) on (c.ks_id=i.id and i.yydm='01')  \r\nwhere b.zxrq between '"+SqlText(zxrq)+"' and '"+SqlText(zxrq)+"'  and a.pbkmlx = 0 and b.jlzt=0  and ks_id='"+SqlText(ksid)+"'";
            System.Data.DataTable dt = SelraDex.DBUtility.DbHelperSQL.QueryHIS(sql, wid, "HIS").Tables[0];
            return dt;
        }
        protected void CreateYSJianjie()
        {
            System.Data.DataTable dt = GetAllYS(zxrq, ksdm);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Both fields are overwritten on each pass, so after the loop they hold the
                    // last row's values.
                    ksmc = dt.Rows[i]["ks_mc"].ToString();
                    ysxingming = dt.Rows[i]["name"].ToString();
                    GetYSInfo(dt.Rows[i]["id"].ToString(), ksmc,ysxingming);
                }
            }
     
        }
        protected void GetYSInfo(string ysdm,string ksmc,string ysxm)
        {
            // remark holds the YY_ZGBMK id written by the Update page's name matching, so this
            // finds the local profile for the doctor id from the schedule.
            string sql = "SELECT     id, wid, zjname, sex, zhicheng, sskeshi, touxiang, iszhuanjia, jianjie, jieshao, shanchanglingyu, isdel, remark, add_time, createid, sort_id\r\nFROM         YY_Person  where remark='" + SqlText(ysdm) + "'";
            System.Data.DataTable dt = SelraDex.DBUtility.DbHelperSQL.Query(sql).Tables[0];
            // Every value except wid is URL-encoded; the same link is used for the photo, the name
            // and 【详细】.
            string link = "YSDetail.aspx?ysid=" + UrlText(ysdm) + "&zxsj=" + UrlText(zxrq) + "&ksmc=" + UrlText(ksmc) + "&wid=" + wid + "&openid=" + UrlText(openid) + "&ksdm=" + UrlText(ksdm);
            // Several profiles sharing the id each get their own entry.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    yslist += "<dl><dt><a href=\"" + link + "\" class=\"img\"><img src=\"" + dt.Rows[i]["touxiang"].ToString() + "\" alt=\"" + dt.Rows[i]["zjname"].ToString() + "\" title=\"" + dt.Rows[i]["zjname"].ToString() + "\"></a></dt><dd><h4><a href=\"" + link + "\">" + dt.Rows[i]["zjname"].ToString() + "</a></h4><p>" + dt.Rows[i]["jianjie"].ToString() + "…<a href=\"" + link + "\">【详细】</a></p></dd></dl>";
                }
            }
            else
            {
                // With no profile, a placeholder photo and 暂无简介 are shown. The heading uses the
                // ysxingming field, which CreateYSJianjie set to the same name as ysxm.
                yslist += "<dl><dt><a href=\"" + link + "\" class=\"img\"><img src=\"/upload/comm/notfound.jpg\" alt=\"" + ysxm + "\" title=\"" + ysxm + "\"></a></dt><dd><h4><a href=\"" + link + "\">" + ysxingming + "</a></h4><p>暂无简介…<a href=\"" + link + "\">【详细】</a></p></dd></dl>";
            }
        }
    }
}

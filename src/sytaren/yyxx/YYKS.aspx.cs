/*
 * Builds a WeChat page that lists the hospital departments with open appointment schedules on one
 * day, plus a fixed bottom menu. Page_Load takes the date from the "dtime" query string, or
 * defaults to tomorrow. GetAllKS queries the HIS database for that date, and GetDeptList appends
 * one list item per returned row to InfoList. The links inside those items embed wid and openid,
 * so both must be read before GetDeptList runs.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.DBUtility;
using System.Data;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.Model;

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YYKS : weixin.WeiXinPage
    {
        public string openid = "";
        public string InfoList = "";
        public int wid = 0;
        public string BottomMenu = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            string cxrq = Request.QueryString["dtime"];
            // Both values are read before GetDeptList because every department link it builds
            // carries them.
            wid = SelraDex.Common.MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            if (!string.IsNullOrEmpty(cxrq))
            {
                GetDeptList(cxrq, GetAllKS(cxrq));
            }
            else
            {
                // The date is built as yyyyMMdd with zero padding, so month 3 and day 7 give year
                // + "0307".
                DateTime tomorrow = DateTime.Now.AddDays(1);
                GetDeptList(tomorrow.Year.ToString() + tomorrow.Month.ToString("00") + tomorrow.Day.ToString("00"),
                    GetAllKS(tomorrow.Year.ToString() + tomorrow.Month.ToString("00") + tomorrow.Day.ToString("00")));
            }

            // The bottom menu is built only on the first request, while the department list is
            // rebuilt on every load.
            if (!Page.IsPostBack)
            {
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + UrlPart(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlPart(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }
        /// <summary>
        /// 取得所在日期全部的科室列表
        /// </summary>
        protected DataTable GetAllKS(string cxrq)
        {
            // Null becomes an empty string, and doubling single quotes keeps the date inside the
            // SQL string literal.
            cxrq = (cxrq ?? "").Replace("'", "''");
            // The first branch (tag 2) reaches departments through YY_ZGBMK when pbkmlx is 0. The
            // second (tag 1) uses departments scheduled directly when pbkmlx is 1. "between" with
            // equal bounds matches that one date, and a department found by both branches is
            // returned twice.
            string strSql = @"select distinct 2,b.zxrq,d.id,d.name,'',d.py,d.wb  
from GH_YY_PBZB a(nolock) inner join GH_YY_PBZBMX b(nolock) on a.pbzbid = b.pbzbid  
                          inner join YY_ZGBMK c(nolock) on a.pbkm = c.id  
                          inner join YY_KSBMK d(nolock) on c.ks_id=d.id and d.yydm='01'  
                          inner join GH_YY_PBZBMX_HX g (nolock) on b.pbmxid=g.pbmxid and g.jlzt=0  
where b.zxrq between '"+ cxrq + "' and '"+ cxrq + "'  and a.pbkmlx = 0 and b.jlzt=0 and g.hxlx='0'"+
@"union all
select distinct 1,b.zxrq,c.id,c.name,'',c.py,c.wb  
from GH_YY_PBZB a(nolock) inner join GH_YY_PBZBMX b(nolock) on a.pbzbid = b.pbzbid  
                          inner join YY_KSBMK c(nolock) on a.pbkm=c.id and c.yydm='01'  
                          inner join GH_YY_PBZBMX_HX g (nolock) on b.pbmxid=g.pbmxid and g.jlzt=0  
where b.zxrq between '" + cxrq + "' and '" + cxrq + "'  and a.pbkmlx = 1 and b.jlzt=0 and g.hxlx='0'";

            DataTable dt = DbHelperSQL.QueryHIS(strSql, wid, "HIS").Tables[0];
            return dt;
        }
        /// <summary>
        /// 取得科室名称
        /// </summary>
        protected void GetDeptList(string zxrq, DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The id and date are URL-escaped, while the name is HTML-encoded for display.
                    InfoList += " <li class=\"ui-border-t\" data-href=\"YSList.aspx?kscode=" + UrlPart(dt.Rows[i]["id"].ToString()) + "&zxrq=" + UrlPart(zxrq) + "&wid=" + wid + "&openid=" + UrlPart(openid) + "\">" + HttpUtility.HtmlEncode(dt.Rows[i]["name"].ToString());
                }
            }
            else
            {
                // An empty result yields a single placeholder item whose link goes nowhere.
                InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[没有任何记录，请联系医院门诊部]</font></li>";
            }
        }

        private static string UrlPart(string value)
        {
            // For example, "a b&c" becomes "a%20b%26c".
            return Uri.EscapeDataString(value ?? "");
        }
    }
}

/*
 * Builds a WeChat-only page that lists the doctors with bookable slots in one department on one
 * day. Page_Load reads the site id, openid, department code and date from the query string. It
 * then runs a single query and turns each doctor row into an HTML block. Every block links to
 * DLYSDetail, passing the department, department name, date, doctor id, wid and openid. The page's
 * public string fields hold the finished HTML fragments, including a fixed bottom menu.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.yyxx
{
    /// <summary>
    /// 本站排班的医生列表：某科室（YY_KSGL.id）某日（yyyy-MM-dd 或 yyyyMMdd）有号源（YY_YYXXB）的医生（YY_Person），点入 DLYSDetail 看班次
    /// </summary>
    public class DLYSList : SelraDex.Web.weixin.WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        public string ksmc = "";
        public string yslist = "";
        public string openid = "";
        public int wid = 0;
        public string BottomMenu = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            string ksdm = MyCommFun.QueryString("kscode");
            DateTime day;
            // Both accepted forms are normalised to yyyy-MM-dd, so 20240305 and 2024-03-05 give
            // the same value; unparsable input becomes an empty string, which the query still
            // compares against shijian.
            string zxrq = DateTime.TryParseExact(MyCommFun.QueryString("zxrq"), new[] { "yyyy-MM-dd", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out day)
                ? day.ToString("yyyy-MM-dd") : "";
            // The IN subquery lists a doctor once even if they have several slots that day; each
            // row repeats the department name.
            DataTable dt = DbHelperSQL.Query("select p.id,p.zjname,p.touxiang,p.jianjie,(select ksmc from YY_KSGL where id=@ksid) as ksmc from YY_Person p"
                + " where p.id in (select ysid from YY_YYXXB where ksid=@ksid and shijian=@shijian) order by p.sort_id,p.id",
                new SqlParameter("@ksid", ksdm), new SqlParameter("@shijian", zxrq)).Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                // Every row carries the same name, so the last assignment stands; ksmc stays empty
                // when no rows come back.
                ksmc = row["ksmc"].ToString();
                string link = "DLYSDetail.aspx?ksdm=" + UrlParam(ksdm) + "&ksmc=" + UrlParam(ksmc) + "&zxsj=" + zxrq + "&ysid=" + row["id"] + "&wid=" + wid + "&openid=" + UrlParam(openid);
                yslist += "<dl><dt><a href=\"" + link + "\"><img src=\"" + HttpUtility.HtmlAttributeEncode(row["touxiang"].ToString()) + "\" alt=\"\"></a></dt><dd><h4><a href=\"" + link + "\">"
                    + HttpUtility.HtmlEncode(row["zjname"].ToString()) + "</a></h4><p>" + HttpUtility.HtmlEncode(row["jianjie"].ToString()) + "…<a href=\"" + link + "\">【详细】</a></p></dd></dl>";
            }
            // No rows replaces the list with a fixed notice.
            if (dt.Rows.Count == 0)
            {
                yslist = "<p>当日无可预约医生</p>";
            }
            BottomMenu += "<li><a href=\"../Question/skipPage.aspx?openid=" + UrlParam(openid) + "&wid=" + wid + "\">免费咨询</a></li>";
            BottomMenu += "<li><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
            BottomMenu += "<li><a href=\"YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "\">手机预约</a></li>";
        }

        private static string UrlParam(string value)
        {
            // Null becomes an empty parameter value rather than an exception.
            return HttpUtility.UrlEncode(value ?? "");
        }
    }
}

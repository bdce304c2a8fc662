/*
 * Shows one doctor's profile and the per-shift booking slots for a chosen department, doctor and
 * date, on a page derived from weixin.WeiXinPage. Page_Load reads the query string and, on the
 * first request only, calls GetAllInfo and then builds the BottomMenu links. GetAllInfo fills the
 * public string fields from YY_Person and YY_YYXXB and appends HTML to syhy and hxinfo. Each
 * bookable shift links to DLCardsSel.aspx, carrying wid, openid, ysid and ksdm forward. Shifts
 * dated today are also checked against the clock and can be shown as expired.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.API;

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class DLYSDetail : weixin.WeiXinPage
    {
        /// <summary>
        /// Never assigned: Page_Load declares locals with these same names, so ksmc, zxrq and ysid
        /// here keep their empty initial values, and the request values reach GetAllInfo only as
        /// arguments.
        /// </summary>
        public string ksmc = "";
        public string zxrq = "";
        public string ysid = "";
        /// <summary>
        /// zjmc, zjzc, zjsex, jieshao, shanchang and touxiang take the name, title, sex text,
        /// introduction, specialty and avatar columns of the matching YY_Person row; if no row
        /// matches they stay empty.
        /// </summary>
        public string zjmc = "";
        public string zjzc = "";
        public string zjsex = "";
        /// <summary>
        /// Summary text: either the no-slots message, or the date followed by the remaining count
        /// in brackets; it is appended to rather than assigned.
        /// </summary>
        public string syhy = "";
        /// <summary>
        /// Accumulates one detail_tb_panel div per shift row, in the order the query returns them.
        /// </summary>
        public string hxinfo = "";
        public string jieshao = "";
        public string shanchang = "";
        public string touxiang = "";
        public string keshimc = "";
        /// <summary>
        /// Read from the query string on every request, including postbacks, unlike ksmc, zxrq and
        /// ysid.
        /// </summary>
        public string ksdm = "";
        public int wid = 0;
        public string openid = "";
        /// <summary>
        /// HTML list items for the bottom menu; built only on the first request, so on a postback
        /// it stays empty for that response.
        /// </summary>
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            string ksmc = "";
            string zxrq = "";
            string ysid = "";
            zjmc = "";
            zjzc = "";
            zjsex = "";
            openid = MyCommFun.QueryString("openid");
            ksdm = MXRequest.GetQueryString("ksdm");
            wid = MyCommFun.RequestInt("wid");
            if (!this.IsPostBack)
            {
                ksmc = MXRequest.GetQueryString("ksmc");
                // The date comes from the zxsj key and must match the shijian column text; the
                // same-day checks also need it in yyyy-MM-dd form.
                zxrq = MXRequest.GetQueryString("zxsj");
                ysid = MXRequest.GetQueryString("ysid");
                GetAllInfo(ksmc, ysid, zxrq);

                // openid is URL-encoded and then JavaScript-string-encoded because it sits inside
                // a quoted string in an onclick handler; wid is an int and needs neither.
                this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(UrlParam(openid)) + "&wid=" + wid + "'\">免费咨询</span></li>";
                this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "\">手机预约</a></li>";
                // This link always uses wid=3 and passes no openid, unlike the other three items.
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }
        /// <summary>
        /// URL-encodes a query-string value, turning null into an empty string so the link
        /// concatenations never receive null.
        /// </summary>
        private static string UrlParam(string value)
        {
            return HttpUtility.UrlEncode(value ?? "");
        }
        /// <summary>
        /// Runs two or three queries: the doctor row by id, then the aggregated remaining count,
        /// and only when that count is non-zero the per-shift rows that drive hxinfo. All of them
        /// are parameterized, with null arguments sent as empty strings.
        /// </summary>
        protected void GetAllInfo(string ksmc, string ysid, string zxrq)
        {
            keshimc = ksmc;
            // The sex and zhicheng codes are turned into display text in SQL, so the fields
            // receive labels rather than codes.
            string otherinfo = @"select id, wid, zjname,case sex when '0' then '未知' when '1' then '男' when '2' then '女' end as sex,case zhicheng when '0' then '未知' when '1' then '主任医师' when '2' then '副主任医师' when '3' then '普通医生' else '其他' end as zhicheng, sskeshi, touxiang, iszhuanjia, jianjie, jieshao, shanchanglingyu, isdel, remark, add_time, createid, sort_id FROM  YY_Person
                             where id=@ysid";
            DataTable otherdt = DbHelperSQL.Query(otherinfo, new SqlParameter("@ysid", ysid ?? "")).Tables[0];
            if (otherdt.Rows.Count > 0)
            {
                zjmc = otherdt.Rows[0]["zjname"].ToString();
                zjzc = otherdt.Rows[0]["zhicheng"].ToString();
                zjsex = otherdt.Rows[0]["sex"].ToString();
                jieshao = otherdt.Rows[0]["jieshao"].ToString();
                shanchang = otherdt.Rows[0]["shanchanglingyu"].ToString();
                touxiang = otherdt.Rows[0]["touxiang"].ToString();
            }
            // An aggregate without GROUP BY always returns exactly one row, so the Rows.Count
            // check below always passes and a lack of matching rows shows up as NULL instead.
            // Example: rows with hys 10 and 5 and remark 3 and 5 give 15 - 8 = 7.
            string sql = "SELECT  sum(hys)-SUM(cast(remark as int)) FROM  YY_YYXXB WHERE ksid=@ksdm and ysid=@ysid and shijian=@zxrq";
            DataTable dt = DbHelperSQL.Query(sql,
                new SqlParameter("@ksdm", ksdm ?? ""),
                new SqlParameter("@ysid", ysid ?? ""),
                new SqlParameter("@zxrq", zxrq ?? "")).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Both NULL (no rows for this department, doctor and date) and zero lead to the
                // no-slots message, and hxinfo stays empty.
                if (dt.Rows[0][0] == DBNull.Value || Convert.ToInt32(dt.Rows[0][0].ToString()) == 0)
                {
                    syhy += "当日无手机可预约号源";
                }
                else
                {
                    syhy += zxrq + "日剩余:[" + dt.Rows[0][0].ToString() + "]";
                    // Gets one row per shift, with the department, doctor and shift names looked
                    // up by subquery. An empty remark becomes '0' in the remark column, and syhys
                    // is hys minus remark, the value shown after 余. Each booking link's ghhx is
                    // that remark plus one, so remark 3 gives ghhx=4.
                    string infosql = "SELECT  id, ksid, (select ksmc from YY_KSGL where id=ksid) as ksmc, riqi, ysid,(select zjname from YY_Person WHERE id=ysid) as zjname, shijian, bcmc,(select BANCINAME from YY_BANCI where BANCIID=bcmc) as banciname, hys, case remark when '' then '0' else remark end as 'remark',CAST(hys as int)-CAST(remark as int) as 'syhys', add_time, add_id\r\n" +
                                     " FROM  YY_YYXXB WHERE ksid=@ksdm and ysid=@ysid and shijian=@zxrq";
                    DataTable infodt = DbHelperSQL.Query(infosql,
                        new SqlParameter("@ksdm", ksdm ?? ""),
                        new SqlParameter("@ysid", ysid ?? ""),
                        new SqlParameter("@zxrq", zxrq ?? "")).Tables[0];
                    //正式上班时间
                    if (System.DateTime.Now.ToString("yyyy-MM-dd") == zxrq)
                    {
                        // Same-day path: the requested date equals today's date text, so a shift
                        // may already have ended.
                        for (int j = 0; j < infodt.Rows.Count; j++)
                        {
                            // Shift names containing 午 use a fixed 11:00 cutoff; any other name is
                            // treated as a time range and cut off at its end time.
                            if (infodt.Rows[j]["banciname"].ToString().Contains("午"))
                            {
                                //1为过期
                                if (System.DateTime.Compare(Convert.ToDateTime(zxrq + " " + "11:00:00"), Convert.ToDateTime(System.DateTime.Now)) < 0)
                                {
                                    // After 11:00, only the shift named exactly 上午 is marked
                                    // expired, and any other name containing 午 still goes through
                                    // the full/available check. Before 11:00, every such shift
                                    // does.
                                    if (infodt.Rows[j]["banciname"].ToString() == "上午")
                                    {
                                        // Expired and full panels get the detail_oldPrice style
                                        // and no real link; only available shifts use
                                        // detail_newPrice and the detail_book link.
                                        hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">余." + infodt.Rows[j]["syhys"].ToString() + "</span><span class=\"detail_oldPrice\">" + infodt.Rows[j]["banciname"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">过期</a><br /></div>";
                                    }
                                    else
                                    {
                                        //2 为满
                                        if (Convert.ToInt32(infodt.Rows[j]["syhys"].ToString()) == 0)
                                        {
                                            hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">余." + infodt.Rows[j]["syhys"].ToString() + "</span><span class=\"detail_oldPrice\">" + infodt.Rows[j]["banciname"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">约满</a><br /></div>";
                                        }
                                        else
                                        {
                                            //3 为可预约
                                            hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">余." + infodt.Rows[j]["syhys"].ToString() +
                                                        "</span><span class=\"detail_newPrice\">" + infodt.Rows[j]["banciname"].ToString() +
                                                        "</span><a href=\"DLCardsSel.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "&pbmxid=" + infodt.Rows[j]["id"].ToString() +
                                                        "&yscode=" + UrlParam(ysid) + "&ghhx=" + (Convert.ToInt32(infodt.Rows[j]["remark"].ToString()) + 1) +
                                                        "&ksdm=" + UrlParam(ksdm) + "\" class=\"detail_book\">可约</a><br /></div>";
                                        }
                                    }
                                }
                                else
                                {
                                    //2 为满
                                    if (Convert.ToInt32(infodt.Rows[j]["syhys"].ToString()) == 0)
                                    {
                                        hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">余." + infodt.Rows[j]["syhys"].ToString() + "</span><span class=\"detail_oldPrice\">" + infodt.Rows[j]["banciname"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">约满</a><br /></div>";
                                    }
                                    else
                                    {
                                        //3 为可预约
                                        hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">余." + infodt.Rows[j]["syhys"].ToString() +
                                                 "</span><span class=\"detail_newPrice\">" + infodt.Rows[j]["banciname"].ToString() +
                                                 "</span><a href=\"DLCardsSel.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "&pbmxid=" + infodt.Rows[j]["id"].ToString() +
                                                 "&yscode=" + UrlParam(ysid) + "&ghhx=" + (Convert.ToInt32(infodt.Rows[j]["remark"].ToString()) + 1) +
                                                 "&ksdm=" + UrlParam(ksdm) + "\" class=\"detail_book\">可约</a><br /></div>";
                                    }
                                }
                            }
                            else
                            {
                                // Takes the text after the first '-' as the end time, so
                                // "08:00-11:30" gives "11:30", which is compared as zxrq + "
                                // 11:30:00". Without a '-', IndexOf returns -1 and the whole name
                                // is used.
                                string end = infodt.Rows[j]["banciname"].ToString().Substring(infodt.Rows[j]["banciname"].ToString().IndexOf("-") + 1);
                                //1为过期
                                if (System.DateTime.Compare(Convert.ToDateTime(zxrq + " " + end + ":00"), Convert.ToDateTime(System.DateTime.Now)) < 0)
                                {
                                    hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">余." + infodt.Rows[j]["syhys"].ToString() + "</span><span class=\"detail_oldPrice\">" + infodt.Rows[j]["banciname"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">过期</a><br /></div>";
                                }
                                else
                                {
                                    //2 为满
                                    if (Convert.ToInt32(infodt.Rows[j]["syhys"].ToString()) == 0)
                                    {
                                        hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">余." + infodt.Rows[j]["syhys"].ToString() + "</span><span class=\"detail_oldPrice\">" + infodt.Rows[j]["banciname"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">约满</a><br /></div>";
                                    }
                                    else
                                    {
                                        //3 为可预约
                                        hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">余." + infodt.Rows[j]["syhys"].ToString() +
                                                 "</span><span class=\"detail_newPrice\">" + infodt.Rows[j]["banciname"].ToString() +
                                                 "</span><a href=\"DLCardsSel.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "&pbmxid=" + infodt.Rows[j]["id"].ToString() +
                                                 "&yscode=" + UrlParam(ysid) + "&ghhx=" + (Convert.ToInt32(infodt.Rows[j]["remark"].ToString()) + 1) +
                                                 "&ksdm=" + UrlParam(ksdm) + "\" class=\"detail_book\">可约</a><br /></div>";
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        //未正式上班
                        for (int j = 0; j < infodt.Rows.Count; j++)
                        {
                            // Any date other than today's text skips the clock checks entirely, so
                            // each shift is shown only as full or available.
                            if (Convert.ToInt32(infodt.Rows[j]["syhys"].ToString()) == 0)
                            {
                                hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">余." + infodt.Rows[j]["syhys"].ToString() + "</span><span class=\"detail_oldPrice\">" + infodt.Rows[j]["banciname"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">约满</a><br /></div>";
                            }
                            else
                            {
                                //3 为可预约
                                hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">余." + infodt.Rows[j]["syhys"].ToString() +
                                            "</span><span class=\"detail_newPrice\">" + infodt.Rows[j]["banciname"].ToString() +
                                            "</span><a href=\"DLCardsSel.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "&pbmxid=" + infodt.Rows[j]["id"].ToString() +
                                            "&yscode=" + UrlParam(ysid) + "&ghhx=" + (Convert.ToInt32(infodt.Rows[j]["remark"].ToString()) + 1) +
                                            "&ksdm=" + UrlParam(ksdm) + "\" class=\"detail_book\">可约</a><br /></div>";
                            }
                        }
                    }
                }
            }
        }
    }

}

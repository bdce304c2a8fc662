/*
 * Shows one doctor's profile and that day's bookable appointment slots for a WeChat page.
 * Page_Load reads the department, date (zxsj), doctor code and ksdm from the query string and
 * calls GetAllInfo on the first request. GetAllInfo fills the profile fields from YY_Person
 * matched on its remark column, falling back to the HIS staff table and then to fixed defaults. It
 * then reads the HIS schedule for that doctor and date, writes a remaining-count summary into
 * syhy, and writes one HTML panel per slot into hxinfo. Slots whose end time has passed or that
 * are taken get no link; only free future slots link on to CardsSel.aspx.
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
using SelraDex.DBUtility;
using SelraDex.Web.weixin;

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YSDetail : WeiXinPage
    {
        public string ksmc = "";
        public string zxrq = "";
        public string ysid = "";

        /// <summary>
        /// Profile and slot output fields filled by GetAllInfo; Page_Load clears them first on
        /// every request.
        /// </summary>
        public string zjmc = "";
        public string zjzc = "";
        public string zjsex = "";
        public string syhy = "";
        public string hxinfo = "";
        public string jieshao = "";
        public string shanchang = "";
        public string touxiang = "";
        public string keshimc = "";
        public string ksdm = "";

        public int wid=0;
        public string openid = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, before the postback test, unlike the queries below.
            OnlyWeiXinLook();//在这句话的下面可以写该窗口需要的判断
            string ksmc = "";
            string zxrq = "";
            string ysid = "";
            zjmc = "";
            zjzc = "";
            zjsex = "";
            syhy = "";
            hxinfo = "";
            jieshao = "";
            shanchang = "";
            touxiang = "";
            keshimc = "";wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
              // ksdm is read on every request because GetAllInfo URL-encodes it into each booking
              // link.
              ksdm = MXRequest.GetQueryString("ksdm");
            // Profile, slots and footer are built only on the first GET; a postback leaves them at
            // their cleared values.
            if (!IsPostBack)
            {
                ksmc = MXRequest.GetQueryString("ksmc");
                zxrq = MXRequest.GetQueryString("zxsj");
                ysid = MXRequest.GetQueryString("ysid");
                // The zxsj query value must be an eight-digit yyyyMMdd date, as GetAllInfo slices
                // it by position when building slot times.
                GetAllInfo(ksmc,ysid,zxrq);

                BottomMenu = BottomMenu+"<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu = BottomMenu + "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid +  "\">立即通话</a></li>";
                BottomMenu = BottomMenu + "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        protected static string SafeSql(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Profile lookup, schedule summary and slot HTML in one pass; every query concatenates
        /// escaped text rather than using parameters.
        /// </summary>
        protected void GetAllInfo(string ksmc,string ysid,string zxrq)
        {
            keshimc = ksmc;
            // The doctor is matched by YY_Person.remark holding the code passed as ysid; sex and
            // title codes are turned into display text by CASE, with unknown titles shown as 其他.
            string strDep = "select id, wid, zjname,case sex when '0' then '未知' when '1' then '男' when '2' then '女' end as sex,case zhicheng when '0' then '未知' when '1' then '主任医师' when '2' then '副主任医师' when '3' then '普通医生' else '其他' end as zhicheng, sskeshi, touxiang, iszhuanjia, jianjie, jieshao, shanchanglingyu, isdel, remark, add_time, createid, sort_id FROM  YY_Person\r\n                             where remark='" + SafeSql(ysid) + "'";
            DataTable dtInfo = DbHelperSQL.Query(strDep).Tables[0];
            if (dtInfo.Rows.Count > 0)
            {
                zjmc = dtInfo.Rows[0]["zjname"].ToString();
                zjzc = dtInfo.Rows[0]["zhicheng"].ToString();
                zjsex = dtInfo.Rows[0]["sex"].ToString();
                jieshao = dtInfo.Rows[0]["jieshao"].ToString();
                shanchang = dtInfo.Rows[0]["shanchanglingyu"].ToString();
                touxiang = dtInfo.Rows[0]["touxiang"].ToString();
            }
            else
            {
                // Only when no local profile exists is the HIS staff table, selected by wid,
                // searched by id for a name and sex.
                string strddd = "select id,name,sex from  YY_ZGBMK  where id='" + SafeSql(ysid) + "'";
                DataTable dtInfo3 = DbHelperSQL.QueryHIS(strddd, wid, "HIS").Tables[0];
                if (dtInfo3.Rows.Count > 0)
                {
                    zjmc = dtInfo3.Rows[0]["name"].ToString();
                    zjsex = dtInfo3.Rows[0]["sex"].ToString();
                }
                else
                {
                    zjmc = "未知";
                    zjsex = "未知";
                }
                // Any doctor without a local profile gets these fixed title, introduction and
                // avatar values, even when HIS supplied a name.
                zjzc = "普通门诊";
                jieshao = "暂无介绍";
                shanchang = "暂无介绍";
                touxiang = "/upload/comm/notfound.jpg";
            }



            // One row per schedule entry for the doctor on exactly that date (the BETWEEN uses the
            // same value twice), limited to slot type '6'; sysl counts slots whose jlzt is 0, and
            // it is the only count read below.
            string str = "select a.pbmxid,a.zxrq,a.zzlx,d.name,a.ghhxzs,  \r\nsum(case when b.jlzt in (1,2) then 1 else 0 end),--已预约总数 包括已预约和已确认  \r\nsum(case when b.jlzt = 0 then 1 else 0 end) as sysl,  \r\nsum(case when b.jlzt = 0 then 1 else 0 end)  \r\nfrom GH_YY_PBZBMX a(nolock) inner join GH_YY_PBZBMX_HX b(nolock) on a.pbmxid = b.pbmxid  \r\n       inner join GH_YY_PBZB c(nolock)      on a.pbzbid = c.pbzbid  \r\n       inner join GH_YY_ZZLX d(nolock)      on a.zzlx=d.id  \r\nwhere a.zxrq between '" + SafeSql(zxrq) + "' and '" + SafeSql(zxrq) + "' and a.pbkm = '" + SafeSql(ysid) + "' and c.pbkmlx = 0        and b.hxlx='6' group by a.pbmxid,a.zxrq,a.zzlx,a.ghhxzs,d.name";
            DataTable dt = DbHelperSQL.QueryHIS(str,wid,"HIS").Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Adds one "name剩余:[n]" fragment per schedule entry, with no separator between
                    // entries.
                    syhy = syhy + dt.Rows[i]["name"].ToString() + "剩余:[" +dt.Rows[i]["sysl"].ToString()+ "]";

                    // A second HIS query per schedule entry fetches its individual slots of the
                    // same type.
                    string strhx = "select ghhx,jlzt,kssj,jssj,sjd,''  from GH_YY_PBZBMX_HX a (nolock)     where pbmxid ='" + SafeSql(dt.Rows[i]["pbmxid"].ToString()) + "'    and a.hxlx='6'";
                    DataTable dthx = DbHelperSQL.QueryHIS(strhx,wid,"HIS").Tables[0];
                    if (dthx.Rows.Count > 0)
                    {
                        for (int j = 0; j < dthx.Rows.Count; j++)
                        {
                            // Despite its name, kssj holds the slot end: digits 1-4, 5-6 and 7-8
                            // of zxrq become year, month and day joined by dashes, plus jssj; a
                            // zxrq shorter than 8 characters throws here.
                            string kssj = zxrq.Substring(0, 4) + "-" + zxrq.Substring(4, 2) + "-" + zxrq.Substring(6, 2) + " " + dthx.Rows[j]["jssj"].ToString();
                            DateTime dt1 = Convert.ToDateTime(kssj);
                            DateTime dt2 = System.DateTime.Now;
                            // Once the end time has passed, a free slot (jlzt "0") reads 过期 and
                            // any other reads 已约, neither with a link.
                            if (System.DateTime.Compare(dt1, dt2) < 0)
                            {
                                if (dthx.Rows[j]["jlzt"].ToString() == "0")
                                {
                                    hxinfo = hxinfo + "<div class=\"detail_tb_panel\"><span class=\"price\">NO." + dthx.Rows[j]["ghhx"].ToString() + "</span><span class=\"detail_oldPrice\">" + dthx.Rows[j]["kssj"].ToString() + "-" + dthx.Rows[j]["jssj"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">过期</a><br /></div>";
                                }
                                else
                                {
                                    hxinfo = hxinfo + "<div class=\"detail_tb_panel\"><span class=\"price\">NO." + dthx.Rows[j]["ghhx"].ToString() + "</span><span class=\"detail_oldPrice\">" + dthx.Rows[j]["kssj"].ToString() + "-" + dthx.Rows[j]["jssj"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">已约</a><br /></div>";
                                }
                            }
                            else
                            {
                                if (dthx.Rows[j]["jlzt"].ToString() == "0")
                                {
                                    // Only a future slot with jlzt "0" links to CardsSel.aspx,
                                    // carrying the schedule id, doctor code, slot number and
                                    // department code.
                                    hxinfo = hxinfo + "<div class=\"detail_tb_panel\"><span class=\"price\">NO." + dthx.Rows[j]["ghhx"].ToString() + "</span><span class=\"detail_newPrice\">" + dthx.Rows[j]["kssj"].ToString() + "-" + dthx.Rows[j]["jssj"].ToString() + "</span><a href=\"CardsSel.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "&pbmxid=" + dt.Rows[i]["pbmxid"].ToString() + "&yscode=" + HttpUtility.UrlEncode(ysid) + "&ghhx=" + dthx.Rows[j]["ghhx"].ToString() + "&ksdm=" + HttpUtility.UrlEncode(ksdm) + "\" class=\"detail_book\">预约</a><br /></div>";
                                }
                                else
                                {
                                    hxinfo = hxinfo + "<div class=\"detail_tb_panel\"><span class=\"price\">NO." + dthx.Rows[j]["ghhx"].ToString() + "</span><span class=\"detail_oldPrice\">" + dthx.Rows[j]["kssj"].ToString() + "-" + dthx.Rows[j]["jssj"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">已约</a><br /></div>";
                                }
                            }

                        }
                    }

                }
            }
            else
            {
                // An empty schedule leaves hxinfo empty and shows only this notice that no slots
                // can be booked that day.
                syhy += "当日无手机可预约号源";
            }
        }
    }
}

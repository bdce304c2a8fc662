/*
 * Shows a doctor's profile and the appointment slots for one day. GetAllInfo first looks the
 * doctor up in YY_Person by remark. Failing that, it uses YY_ZGBMK in the HIS source, with a fixed
 * title, texts and image. It then reads the day's schedule rows for that doctor and, for each, its
 * slots. Remaining counts are collected into syhy, and hxinfo gets one HTML block per slot: past
 * slots show expired or booked, future free slots link to inputcards.aspx, and future taken slots
 * show booked.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Common;
using SelraDex.Web.weixin;
namespace SelraDex.Web.chengshifuwu
{
    public partial class ysdetail : WeiXinPage
    {
        public string ksmc = "";
        public string zxrq = "";
        public string ysid = "";
        public string zjmc = "";
        public string zjzc = "";
        public string zjsex = "";
        public string syhy = "";
        public string hxinfo = "";
        public string jieshao = "";//个人介绍
        public string shanchang = "";//擅长
        public string touxiang = "";
        public string keshimc = "";
        public string ksdm = "";
        public int wid = 0;
        public string openid = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            // These locals hide the same-named fields, so the fields ksmc, zxrq and ysid keep
            // their empty values; the department name reaches the markup through keshimc instead.
            string ksmc = "";
            string zxrq = "";
            string ysid = "";
            // Read on every request; it is later URL-encoded into each booking link.
            ksdm = Common.MXRequest.GetQueryString("ksdm");
            OnlyWeiXinLook();
            if (!IsPostBack)
            {
                ksmc = Common.MXRequest.GetQueryString("ksmc");
                // The date comes from the query key zxsj and must start with yyyyMMdd digits,
                // because slot times are rebuilt from its first eight characters.
                zxrq = Common.MXRequest.GetQueryString("zxsj");
                ysid = Common.MXRequest.GetQueryString("ysid");
                GetAllInfo(ksmc, ysid, zxrq);
            }
        }
        protected void GetAllInfo(string ksmc, string ysid, string zxrq)
        {
            keshimc = ksmc;
            //根据医生代码获取医生信息
            string sql = @"select id, wid, zjname,case sex when '0' then '未知' when '1' then '男' when '2' then '女' end as sex,case zhicheng when '0' then '未知' when '1' then '主任医师' when '2' then '副主任医师' when '3' then '普通医生' else '其他' end as zhicheng, sskeshi, touxiang, iszhuanjia, jianjie, jieshao, shanchanglingyu, isdel, remark, add_time, createid, sort_id FROM  YY_Person
                             where remark='" + (ysid ?? "").Replace("'", "''") + "'";
            // Sex and title codes are mapped to text in SQL; a sex code outside the CASE gives
            // NULL, which ToString turns into an empty string. Only the first matching row is
            // used.
            DataTable dt2 = DbHelperSQL.Query(sql).Tables[0];
            if (dt2.Rows.Count > 0)
            {
                zjmc = dt2.Rows[0]["zjname"].ToString();
                zjzc = dt2.Rows[0]["zhicheng"].ToString();
                zjsex = dt2.Rows[0]["sex"].ToString();
                jieshao = dt2.Rows[0]["jieshao"].ToString();
                shanchang = dt2.Rows[0]["shanchanglingyu"].ToString();
                touxiang = dt2.Rows[0]["touxiang"].ToString();
            }
            else
            {
                // Fallback lookup by staff id when no profile row exists.
                string sql1 = "select id,name,sex from  YY_ZGBMK  where id='" + (ysid ?? "").Replace("'", "''") + "'";
                DataTable dt3 = DbHelperSQL.QueryHIS(sql1, wid, "HIS").Tables[0];
                if (dt3.Rows.Count > 0)
                {
                    zjmc = dt3.Rows[0]["name"].ToString();
                    zjsex = dt3.Rows[0]["sex"].ToString();
                }
                else
                {
                    zjmc = "未知";
                    zjsex = "未知";
                }

                // Profile-only fields get fixed defaults here, whether or not the staff row was
                // found.
                zjzc = "普通门诊";
                jieshao = "暂无介绍";
                shanchang = "暂无介绍";
                touxiang = "/upload/comm/notfound.jpg";
            }
       // The date range uses the same value at both ends, so it selects a single day. Rows are
       // grouped per schedule row, and sysl counts slots with jlzt 0. For slots with jlzt 0, 1 and
       // 2, sysl is 1 and the unnamed booked column is 2.
       string sql2 = @"select a.pbmxid,a.zxrq,a.zzlx,d.name,a.ghhxzs,  
sum(case when b.jlzt in (1,2) then 1 else 0 end),--已预约总数 包括已预约和已确认  
sum(case when b.jlzt = 0 then 1 else 0 end) as sysl,  
sum(case when b.jlzt = 0 then 1 else 0 end)  
from GH_YY_PBZBMX a(nolock) inner join GH_YY_PBZBMX_HX b(nolock) on a.pbmxid = b.pbmxid  
       inner join GH_YY_PBZB c(nolock)      on a.pbzbid = c.pbzbid  
       inner join GH_YY_ZZLX d(nolock)      on a.zzlx=d.id  
where a.zxrq between '" + (zxrq ?? "").Replace("'", "''") + "' and '" + (zxrq ?? "").Replace("'", "''") + "' and a.pbkm = '" + (ysid ?? "").Replace("'", "''") + "' and c.pbkmlx = 0        and b.hxlx='6' group by a.pbmxid,a.zxrq,a.zzlx,a.ghhxzs,d.name";
            
            //医生排班信息
            DataTable dt = DbHelperSQL.QueryHIS(sql2, 68, "HIS").Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Entries are appended with no separator, such as "name剩余:[1]" followed
                    // directly by the next one.
                    syhy += dt.Rows[i]["name"].ToString() + "剩余:[" + dt.Rows[i]["sysl"].ToString() + "]";
                    string sqlhx = "select ghhx,jlzt,kssj,jssj,sjd,''  from GH_YY_PBZBMX_HX a (nolock)     where pbmxid ='" + dt.Rows[i]["pbmxid"].ToString() + "'    and a.hxlx='6'";
                    DataTable dt1 = DbHelperSQL.QueryHIS(sqlhx, 68, "HIS").Tables[0];
                    if (dt1.Rows.Count > 0)
                    {
                        for (int j = 0; j < dt1.Rows.Count; j++)
                        {

                            // Joins the yyyyMMdd date, split as yyyy-MM-dd, with the slot's end
                            // time. A date shorter than eight characters makes Substring throw,
                            // and Convert.ToDateTime parses with the current culture.
                            string inputtime = zxrq.Substring(0, 4) + "-" + zxrq.Substring(4, 2) + "-" + zxrq.Substring(6, 2) + " " + dt1.Rows[j]["jssj"].ToString();
                            DateTime t = Convert.ToDateTime(inputtime);
                            DateTime d2 = DateTime.Now;
                            
                            // A slot counts as past once its end time is earlier than now.
                            if (DateTime.Compare(t, d2) < 0)
                            {
                                // jlzt "0" marks a free slot; past free slots are labelled 过期 and
                                // other past slots 已约.
                                if (dt1.Rows[j]["jlzt"].ToString() == "0")
                                {
                                    hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">NO." + dt1.Rows[j]["ghhx"].ToString() + "</span><span class=\"detail_oldPrice\">" + dt1.Rows[j]["kssj"].ToString() + "-" + dt1.Rows[j]["jssj"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">过期</a><br /></div>";

                                }
                                else
                                {
                                    hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">NO." + dt1.Rows[j]["ghhx"].ToString() + "</span><span class=\"detail_oldPrice\">" + dt1.Rows[j]["kssj"].ToString() + "-" + dt1.Rows[j]["jssj"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">已约</a><br /></div>";

                                }
                            }
                            else
                            {
                                if (dt1.Rows[j]["jlzt"].ToString() == "0")
                                {
                                    // The link carries wid, openid, the schedule row id, doctor
                                    // code, slot number and department code; openid, ysid and ksdm
                                    // are URL-encoded.
                                    hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">NO." + dt1.Rows[j]["ghhx"].ToString() + "</span><span class=\"detail_newPrice\">" + dt1.Rows[j]["kssj"].ToString() + "-" + dt1.Rows[j]["jssj"].ToString() + "</span><a href=\"inputcards.aspx?wid="+ wid +"&openid="+HttpUtility.UrlEncode(openid)+"&pbmxid=" + dt.Rows[i]["pbmxid"].ToString() + "&yscode=" + HttpUtility.UrlEncode(ysid) + "&ghhx=" + dt1.Rows[j]["ghhx"].ToString() + "&ksdm=" + HttpUtility.UrlEncode(ksdm) + "\" class=\"detail_book\">预约</a><br /></div>";
                                }
                                else
                                {
                                    hxinfo += "<div class=\"detail_tb_panel\"><span class=\"price\">NO." + dt1.Rows[j]["ghhx"].ToString() + "</span><span class=\"detail_oldPrice\">" + dt1.Rows[j]["kssj"].ToString() + "-" + dt1.Rows[j]["jssj"].ToString() + "</span><a href=\"#\" class=\"detail_booko\">已约</a><br /></div>";

                                }
                            }

                        }
                    }

                }
            }
            else
            {
                // Added only when the day has no schedule rows for the doctor.
                syhy += "该医生只能现场预约";
            }
        }
    }
}

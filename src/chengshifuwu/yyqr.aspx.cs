/*
 * Page_Load runs on every request, postbacks included, and rebuilds the slot and patient rows from
 * the HIS database. The slot is found by pbmxid, ghhx and yscode, together with its doctor,
 * department, summed fee and time range; the patient is found by the card number in id. The public
 * fields feed the page markup, while slot and patient carry the rows into btnPost_OnClick. That
 * handler runs its checks in order, claims the number with a conditional update, inserts the
 * booking, then sends a message and redirects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.WeiXinComm;

namespace SelraDex.Web.chengshifuwu
{
    /// <summary>
    /// 城市服务的预约确认（inputcards 核对卡号与电话后转来，id 为就诊卡号）：医生号源 pbmxid 的号序 ghhx（hxlx 6）记入 HIS 预约表 GH_SH_GHYYK 并占号，
    /// 同 sytaren/yyxx/YYQR，只是病人按卡号直接从 HIS 取
    /// </summary>
    public class yyqr : SelraDex.Web.weixin.WeiXinPage
    {
        protected HtmlForm form1;
        protected Button btnPost;
        public string openid = "";
        public int wid = 0;
        public string pbmxid = "";
        public string ghhx = "";
        public string id = "";
        public string zxrq = "";
        public string keshimc = "";
        public string ysname = "";
        public string yszhicheng = "";
        public string feiyong = "";
        public string guahaoshiduan = "";
        public string guahaoname = "";
        public string shenfenzheng = "";
        /// <summary>
        /// Null when the slot query found nothing; btnPost_OnClick tests it before any write.
        /// </summary>
        private DataRow slot;
        private DataRow patient;

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            pbmxid = MyCommFun.QueryString("pbmxid");
            ghhx = MyCommFun.QueryString("ghhx");
            id = MyCommFun.QueryString("id");
            // Inner joins return a row only when the number ghhx exists with hxlx '6' and the
            // doctor id matches yscode, so a pbmxid that belongs to another doctor finds nothing.
            DataTable dt = DbHelperSQL.QueryHIS("select b.zxrq,c.id,c.name,c.zc_mc,c.ks_id,c.ks_mc,e.xmdj+f.xmdj as feiyong,h.kssj,h.jssj,h.sjd"
                + " from GH_YY_PBZBMX b inner join YY_ZGBMK c on b.pbkm=c.id inner join YY_SFXXMK e on b.ghfdm=e.id inner join YY_SFXXMK f on b.zlfdm=f.id"
                + " inner join GH_YY_PBZBMX_HX h on h.pbmxid=b.pbmxid and h.ghhx=@ghhx and h.hxlx='6' where b.pbmxid=@pbmxid and b.pbkm=@yscode", wid, "HIS",
                new SqlParameter("@pbmxid", pbmxid), new SqlParameter("@ghhx", ghhx), new SqlParameter("@yscode", MyCommFun.QueryString("yscode"))).Tables[0];
            if (dt.Rows.Count > 0)
            {
                slot = dt.Rows[0];
                zxrq = slot["zxrq"].ToString();
                keshimc = slot["ks_mc"].ToString();
                ysname = slot["name"].ToString();
                yszhicheng = slot["zc_mc"].ToString();
                // The fee is the sum of the two fee items, rounded to two places with 元 appended.
                feiyong = decimal.Round(Convert.ToDecimal(slot["feiyong"]), 2) + "元";
                // The "kssj-jssj" text is also stored as sjd in the booking and shown in the
                // message.
                guahaoshiduan = slot["kssj"] + "-" + slot["jssj"];
            }
            dt = DbHelperSQL.QueryHIS("select patid,blh,hzxm,cardno from SF_BRXXK where cardno=@cardno", wid, "HIS", new SqlParameter("@cardno", id)).Tables[0];
            if (dt.Rows.Count > 0)
            {
                patient = dt.Rows[0];
                guahaoname = patient["hzxm"].ToString();
                // shenfenzheng holds the card number here, and that value is what the message
                // carries.
                shenfenzheng = patient["cardno"].ToString();
            }
        }

        /// <summary>
        /// The checks run in this order: patient found, slot found, no booking with jlzt 0 or 1 for
        /// the same pbmxid and patid, and then the claim. The first failing check decides the
        /// warning, and nothing is written.
        /// </summary>
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string warn = null;
            if (patient == null)
            {
                warn = "未找到病人信息!请重新预约";
            }
            else if (slot == null)
            {
                warn = "未找到号源信息!请重新预约";
            }
            else if (DbHelperSQL.QueryHIS("select 1 from GH_SH_GHYYK where zjxh=@pbmxid and jlzt in (0,1) and patid=@patid", wid, "HIS",
                new SqlParameter("@pbmxid", pbmxid), new SqlParameter("@patid", patient["patid"])).Tables[0].Rows.Count > 0)
            {
                warn = "患者已经预约过该医生，不能重复预约！";
            }
            else if (DbHelperSQL.ExecuteSqlHIS("update GH_YY_PBZBMX_HX set jlzt=1 where pbmxid=@pbmxid and ghhx=@ghhx and hxlx='6' and jlzt=0", wid,
                new SqlParameter("@pbmxid", pbmxid), new SqlParameter("@ghhx", ghhx)) == 0)
            {
                warn = "该号已被预约!请重新选择";
            }
            if (warn != null)
            {
                Response.Redirect("WarningShow.aspx?Msg=" + warn);
                return;
            }
            // lrrq joins SQL style 112 (yyyymmdd) and style 8 (hh:mi:ss) with no separator, using
            // the database server's clock. xhlb '6' matches the hxlx used to claim the number.
            DbHelperSQL.ExecuteSqlHIS("insert into GH_SH_GHYYK (patid,blh,hzxm,ysdm,ksdm,lrrq,czyh,jlzt,memo,zjxh,yyrq,xhlb,yyxh,sjd,yybz,yyghlb,Child_sjd)"
                + " values (@patid,@blh,@hzxm,@ysdm,@ksdm,convert(varchar,getdate(),112)+convert(varchar,getdate(),8),'888888','0','微信预约',@pbmxid,@yyrq,'6',@ghhx,@sjd,'3','2',@child)", wid,
                new SqlParameter("@patid", patient["patid"]), new SqlParameter("@blh", patient["blh"]), new SqlParameter("@hzxm", guahaoname),
                new SqlParameter("@ysdm", slot["id"]), new SqlParameter("@ksdm", slot["ks_id"]), new SqlParameter("@pbmxid", pbmxid), new SqlParameter("@yyrq", zxrq),
                new SqlParameter("@ghhx", ghhx), new SqlParameter("@sjd", guahaoshiduan), new SqlParameter("@child", slot["sjd"]));

            string error;
            // The token comes from the per-account cache in WeiXinCRMComm, and the message is sent
            // only after the booking is stored.
            string token = new WeiXinCRMComm().getAccessToken(wid, out error);
            yyjlseldetail.Send(token, SelraDex.Web.sytaren.yyxx.DLYYQR.Booked(openid, guahaoname, shenfenzheng, keshimc, ysname, zxrq + " [" + guahaoshiduan + "]"));
            Response.Redirect("MessageShow.aspx?Msg=预约成功!请您按时就诊");
        }

        protected void btnReset_OnClick(object sender, EventArgs e)
        {
            // Steps back two history entries, past both the postback and this page's first load.
            Response.Write("<script>history.go(-2);</script>");
            Response.End();
        }
    }
}

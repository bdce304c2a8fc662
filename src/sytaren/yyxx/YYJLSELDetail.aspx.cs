/*
 * Shows one booking and lets the user cancel it. On every request, postbacks included, Page_Load
 * copies the query values into fields and calls GetYYInfo. GetYYInfo fills the display fields from
 * the hospital schedule, doctor, time-slot and card tables. The click handlers run after
 * Page_Load, so btnPost_OnClick relies on those refilled fields. It deletes the booking row, sets
 * the slot back to free, posts a WeChat template message through Send and PostUrl, and redirects.
 */
namespace SelraDex.Web.sytaren.yyxx
{
    using SelraDex.BLL;
    using SelraDex.Common;
    using SelraDex.DBUtility;
    using SelraDex.Model;
    using SelraDex.Web.weixin;
    using SelraDex.WeiXinComm;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Net;
    using System.Text;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class YYJLSELDetail : WeiXinPage
    {
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected Button btnPost;
        protected Button btnReset;
        public string BottomMenu = "";
        protected HtmlForm form1;
        public string guahaoname = "";
        public string guahaoshiduan = "";
        public string id = "";
        public string keshimc = "";
        public string openid = "";
        public string pbmxid = "";
        public string shenfenzheng = "";
        public string ysname = "";
        public string yscode = "";
        public string yyxh = "";
        public string yszhicheng = "";
        public int wid = 0;
        public string ksdm = "";
        public string zxrq = "";
        public string ghhx = "";
        public string feiyong = "";

        /// <summary>
        /// Doubles single quotes for use inside quoted SQL literals; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value == null) ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Percent-escapes the value and then replaces any apostrophe that is left with %27, so it
        /// cannot end the single-quoted JavaScript string in the menu's onclick.
        /// </summary>
        private static string UrlPart(string value)
        {
            return (value == null) ? "" : Uri.EscapeDataString(value).Replace("'", "%27");
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            // The delete matches the booking number yyxh only for patients whose SF_BRXXK cardno
            // equals shenfenzheng. That value comes from the card row GetYYInfo found, so if no
            // card was found nothing matches.
            string sql = "delete  from GH_SH_GHYYK where xh='" + SqlText(this.yyxh) + "' and patid in (select patid from SF_BRXXK where cardno=@cardno)";
            // A row count above zero means the booking was removed; zero sends the user to the "no
            // longer exists" warning page.
            if (DbHelperSQL.ExecuteSqlHIS(sql, this.wid, new SqlParameter("@cardno", this.shenfenzheng)) > 0)
            {
                // Only a slot still marked jlzt=1 is reset to 0. If no row matches, this handler
                // neither sends the message nor redirects.
                string freeSlotSql = "update GH_YY_PBZBMX_HX set jlzt = 0 where pbmxid = '" + SqlText(this.pbmxid) + "'  and ghhx = '" + SqlText(this.ghhx) + "'  AND jlzt=1 ";
                if (DbHelperSQL.ExecuteSqlHIS(freeSlotSql, this.wid) > 0)
                {
                    string error = "";
                    // Gets an access token for the account that wid selects; the error text comes
                    // back through the out parameter.
                    string accessToken = new WeiXinCRMComm().getAccessToken(this.wid, out error);
                    StringBuilder builder = new StringBuilder();
                    // The body follows the WeChat template-message layout: touser, template_id,
                    // url, topcolor, and a data object whose first, keynote1–keynote4 and remark
                    // entries each have a value and a color. The values come from the fields
                    // GetYYInfo filled.
                    builder.Append("{\"touser\":\"" + this.openid + "\",");
                    builder.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                    builder.Append("\"url\":\"\",");
                    builder.Append("\"topcolor\":\"#FF0000\",");
                    builder.Append("\"data\":{");
                    builder.Append("\"first\":{\"value\":\"您好，您预约的号源已经成功取消。取消号源信息如下：\",\"color\":\"#173177\"},");
                    builder.Append("\"keynote1\":{\"value\":\"" + this.guahaoname + "\",\"color\":\"#173177\"},");
                    builder.Append("\"keynote2\":{\"value\":\"" + this.guahaoshiduan + "\",\"color\":\"#173177\"},");
                    builder.Append("\"keynote3\":{\"value\":\"" + this.ysname + "\",\"color\":\"#173177\"},");
                    builder.Append("\"keynote4\":{\"value\":\"示例诊疗机构\",\"color\":\"#173177\"},");
                    builder.Append("\"remark\":{\"value\":\"就诊科室：" + this.keshimc + "\",\"color\":\"#173177\"}}}");
                    string postData = builder.ToString();
                    // The WeChat reply string is not used; the redirect follows whatever it says.
                    Send(accessToken, postData);
                    string url = "../../chengshifuwu/MessageShow.aspx?Msg=预约取消成功!";
                    base.Response.Redirect(url);
                }
            }
            else
            {
                string url = "../../chengshifuwu/WarningShow.aspx?Msg=预约信息已经不存在!";
                base.Response.Redirect(url);
            }
        }

        protected void btnReset_OnClick(object sender, EventArgs e)
        {
            // After this button's postback, the detail page takes up two history entries, so going
            // back two steps leaves it.
            base.Response.Write("<script>history.go(-2);</script>");
            base.Response.End();
        }

        protected void GetYYInfo()
        {
            // Aggregates the slot rows (hxlx='0') for this pbmxid and doctor code. Only zxrq is
            // read from the result. If there are no rows, every display field stays empty, and so
            // does shenfenzheng.
            string sql = "select a.pbmxid,a.zxrq,a.zzlx,d.name,a.ghhxzs,  \r\nsum(case when b.jlzt in (1,2) then 1 else 0 end),--已预约总数 包括已预约和已确认  \r\nsum(case when b.jlzt = 0 then 1 else 0 end) as sysl,  \r\nsum(case when b.jlzt = 0 then 1 else 0 end)  \r\nfrom GH_YY_PBZBMX a(nolock) inner join GH_YY_PBZBMX_HX b(nolock) on a.pbmxid = b.pbmxid  \r\n       inner join GH_YY_PBZB c(nolock)      on a.pbzbid = c.pbzbid  \r\n       inner join GH_YY_ZZLX d(nolock)      on a.zzlx=d.id  \r\nwhere a.pbmxid ='" + SqlText(this.pbmxid) + "' and a.pbkm = '" + SqlText(this.yscode) + "' and c.pbkmlx = 0        and b.hxlx='0' group by a.pbmxid,a.zxrq,a.zzlx,a.ghhxzs,d.name";
            DataTable table = DbHelperSQL.QueryHIS(sql, this.wid, "HIS").Tables[0];
            if (table.Rows.Count > 0)
            {
                this.zxrq = table.Rows[0]["zxrq"].ToString();
                // Both BETWEEN bounds are the same zxrq, so the match is that one day. It also
                // needs the department ksdm, the doctor yscode, and at least one slot with jlzt=0.
                // The fee is the sum of the two charge items ghfdm and zlfdm.
                string doctorSql = "select distinct c.id,c.name,c.zc_mc,'',c.ks_id,c.ks_mc,c.zglb,c.py,c.wb,e.xmdj+f.xmdj as feiyong,b.zxrq  \r\nfrom GH_YY_PBZB a(nolock) inner join GH_YY_PBZBMX b(nolock)  on a.pbzbid = b.pbzbid  \r\n                          inner join YY_ZGBMK c(nolock) on a.pbkm = c.id  \r\n                          inner join YY_SFXXMK e(nolock) on b.ghfdm=e.id  \r\n                          inner join YY_SFXXMK f(nolock) on b.zlfdm=f.id   \r\n                          inner join GH_YY_PBZBMX_HX g (nolock) on b.pbmxid=g.pbmxid and g.jlzt=0  \r\n                          inner join YY_KSBMK i (nolock) on (c.ks_id=i.id and i.yydm='01')  \r\nwhere b.zxrq between '" + SqlText(this.zxrq) + "' and '" + SqlText(this.zxrq) + "'  and a.pbkmlx = 0 and b.jlzt=0  and ks_id='" + SqlText(this.ksdm) + "'   and c.id='" + SqlText(this.yscode) + "'";
                DataTable doctor = DbHelperSQL.QueryHIS(doctorSql, this.wid, "HIS").Tables[0];
                if (doctor.Rows.Count > 0)
                {
                    this.keshimc = doctor.Rows[0]["ks_mc"].ToString();
                    this.ysname = doctor.Rows[0]["name"].ToString();
                    this.yszhicheng = doctor.Rows[0]["zc_mc"].ToString();
                    string fee = doctor.Rows[0]["feiyong"].ToString();
                    // decimal.Round keeps at most two decimals using banker's rounding; for
                    // example "12.345" gives 12.34 and is shown as "12.34元".
                    this.feiyong = decimal.Round(decimal.Parse(fee), 2) + "元";
                }
                // The hxlx='6' row for this pbmxid and ghhx gives the slot's start and end; for
                // example kssj 08:00 and jssj 08:30 become "08:00-08:30".
                string slotSql = "select ghhx,jlzt,kssj,jssj,sjd,''  from GH_YY_PBZBMX_HX a (nolock)   \r\n  where pbmxid ='" + SqlText(this.pbmxid) + "' and ghhx='" + SqlText(this.ghhx) + "'   and a.hxlx='6'";
                DataTable slot = DbHelperSQL.QueryHIS(slotSql, this.wid, "HIS").Tables[0];
                if (slot.Rows.Count > 0)
                {
                    this.guahaoshiduan = slot.Rows[0]["kssj"].ToString() + "-" + slot.Rows[0]["jssj"].ToString();
                }
                // The card must belong to a YY_UserMain row with the caller's openid. An id taken
                // from another user's card returns no row, so guahaoname and shenfenzheng stay
                // empty.
                string strSql = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel\r\nFROM    YY_UserDetail WHERE id='" + SqlText(this.id) + "' AND mainid IN (SELECT id FROM YY_UserMain WHERE openid=@openid)";
                DataTable card = DbHelperSQL.Query(strSql, new SqlParameter("@openid", this.openid ?? "")).Tables[0];
                if (card.Rows.Count > 0)
                {
                    this.guahaoname = card.Rows[0]["cardname"].ToString();
                    this.shenfenzheng = card.Rows[0]["cardno"].ToString();
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // These reads run on every request, not only the first, so the postback handler sees
            // the same values the page was shown with.
            base.OnlyWeiXinLook();
            this.wid = MyCommFun.RequestInt("wid");
            this.openid = MyCommFun.QueryString("openid");
            this.pbmxid = MyCommFun.QueryString("pbmxid");
            this.yscode = MyCommFun.QueryString("yscode");
            this.id = MyCommFun.QueryString("id");
            this.ghhx = MyCommFun.QueryString("ghhx");
            this.ksdm = MyCommFun.QueryString("ksdm");
            this.yyxh = MyCommFun.QueryString("xh");
            // Runs before any click handler, which needs yyxh, pbmxid, ghhx, shenfenzheng and the
            // display fields it sets.
            this.GetYYInfo();
            if (!this.IsPostBack)
            {
                this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + UrlPart(this.openid) + "&wid=" + this.wid + "'\">免费咨询</span></li>";
                this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + this.wid + "\">立即通话</a></li>";
                this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + this.wid + "&openid=" + UrlPart(this.openid) + "\">手机预约</a></li>";
                this.BottomMenu = this.BottomMenu + "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        /// <summary>
        /// Sends postData as UTF-8 in a POST and returns the whole response body decoded as UTF-8.
        /// Each call gets a new, empty cookie container.
        /// </summary>
        public static string PostUrl(string url, string postData)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(postData);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            CookieContainer container = new CookieContainer();
            request.CookieContainer = container;
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // The length is the byte count, not the character count; each Chinese character in the
            // template text takes three UTF-8 bytes.
            request.ContentLength = bytes.Length;
            System.IO.Stream requestStream = request.GetRequestStream();
            requestStream.Write(bytes, 0, bytes.Length);
            // Closing the request stream completes the body before GetResponse sends it and waits
            // for the reply.
            requestStream.Close();
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (System.IO.Stream responseStream = response.GetResponseStream())
            using (System.IO.StreamReader reader = new System.IO.StreamReader(responseStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public static string Send(string access_token, string postData)
        {
            // The token goes into the query string of the template-message endpoint, and the JSON
            // goes in as the body.
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }
    }
}

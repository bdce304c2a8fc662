/*
 * Shows one appointment for a patient card and lets the user cancel it. Page_Load runs on every
 * request, postbacks included. It reads wid, openid, pbmxid, yscode, the card id, ghhx, ksdm and
 * the booking number xh from the query string, then calls GetYYInfo to fill the public display
 * fields from several HIS queries. Because those fields are rebuilt before the click event fires,
 * btnPost_OnClick can use them. It deletes the booking only for the card stored in session, frees
 * the slot, and sends a WeChat template message through Send and PostUrl.
 */
using System;
using System.Data;
using System.Text;
using System.Net;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.Web.weixin;
using SelraDex.WeiXinComm;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.DBUtility;

namespace SelraDex.Web.chengshifuwu
{
    public class yyjlseldetail : WeiXinPage
    {
        protected HtmlForm form1;
        protected Button btnPost;

        public string openid = "";
        public int wid = 0; 
        public string pbmxid = "";
        public string yscode="";
        public string id = "";
        public string ghhx = "";
        public string ksdm = "";
        public string zxrq = "";
        public string keshimc = "";
        public string ysname = "";
        public string yszhicheng = "";
        public string feiyong = "";
        public string guahaoshiduan = "";
        public string guahaoname = "";
        public string shenfenzheng = "";
        public string BottomMenu = "";
        public string yyxh = "";
        SelraDex.BLL.YY_UserMain bllYYMain = new BLL.YY_UserMain();

        protected void Page_Load(object sender, EventArgs e)
        {
            this.OnlyWeiXinLook();

            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            pbmxid = MyCommFun.QueryString("pbmxid");
            yscode = MyCommFun.QueryString("yscode");
            id = MyCommFun.QueryString("id");
            ghhx = MyCommFun.QueryString("ghhx");
            ksdm = MyCommFun.QueryString("ksdm");
            yyxh = MyCommFun.QueryString("xh");
            GetYYInfo(); 
        }

        /// <summary>
        /// Doubles single quotes in the values spliced into the quoted literals below. Null becomes
        /// empty.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        protected void GetYYInfo()
        {
            // Only zxrq is taken from this query's result. With no row, none of the later queries
            // run and every display field stays empty.
            string sql = "select a.pbmxid,a.zxrq,a.zzlx,d.name,a.ghhxzs,  \r\n" +
                                "sum(case when b.jlzt in (1,2) then 1 else 0 end),--已预约总数 包括已预约和已确认  \r\n" +
                                "sum(case when b.jlzt = 0 then 1 else 0 end) as sysl,  \r\n" +
                                "sum(case when b.jlzt = 0 then 1 else 0 end)  \r\n" +
                                "from GH_YY_PBZBMX a(nolock) inner join GH_YY_PBZBMX_HX b(nolock) on a.pbmxid = b.pbmxid  \r\n" +
                                "       inner join GH_YY_PBZB c(nolock)      on a.pbzbid = c.pbzbid  \r\n" +
                                "       inner join GH_YY_ZZLX d(nolock)      on a.zzlx=d.id  \r\n" +
                                "where a.pbmxid ='" + SqlValue(pbmxid) + "' and a.pbkm = '" + SqlValue(yscode) + "' and c.pbkmlx = 0" +
                                "        and b.hxlx='0' group by a.pbmxid,a.zxrq,a.zzlx,a.ghhxzs,d.name";
            System.Data.DataTable dt = SelraDex.DBUtility.DbHelperSQL.QueryHIS(sql, wid, "HIS").Tables[0];

            if (dt.Rows.Count > 0)
            {
                zxrq = dt.Rows[0]["zxrq"].ToString();//预约日期
                // Looks up the doctor's name, title, department and fee for the same date,
                // department and doctor. The fee is the sum of the two YY_SFXXMK prices joined
                // through ghfdm and zlfdm.
                string his5 = "select distinct c.id,c.name,c.zc_mc,'',c.ks_id,c.ks_mc,c.zglb,c.py,c.wb,e.xmdj+f.xmdj as feiyong,b.zxrq  \r\n" +
                              "from GH_YY_PBZB a(nolock) inner join GH_YY_PBZBMX b(nolock)  on a.pbzbid = b.pbzbid  \r\n" +
                              "                          inner join YY_ZGBMK c(nolock) on a.pbkm = c.id  \r\n" +
                              "                          inner join YY_SFXXMK e(nolock) on b.ghfdm=e.id  \r\n" +
                              "                          inner join YY_SFXXMK f(nolock) on b.zlfdm=f.id   \r\n" +
                              "                          inner join GH_YY_PBZBMX_HX g (nolock) on b.pbmxid=g.pbmxid and g.jlzt=0  \r\n" +
                              "                          inner join YY_KSBMK i (nolock) on (c.ks_id=i.id and i.yydm='01')  \r\n" +
                              "where b.zxrq between '"+SqlValue(zxrq)+"' and '"+SqlValue(zxrq)+"'  and a.pbkmlx = 0 and b.jlzt=0  and ks_id='" + SqlValue(ksdm) + "'  and c.id='"+SqlValue(yscode)+"'";
                System.Data.DataTable dt4 = SelraDex.DBUtility.DbHelperSQL.QueryHIS(his5, wid, "HIS").Tables[0];
                if (dt4.Rows.Count > 0)
                {
                    this.keshimc = dt4.Rows[0]["ks_mc"].ToString();
                    this.ysname = dt4.Rows[0]["name"].ToString();
                    this.yszhicheng = dt4.Rows[0]["zc_mc"].ToString();
                    this.feiyong = dt4.Rows[0]["feiyong"].ToString();
                    // decimal.Round uses banker's rounding by default, so 12.345 becomes 12.34 and
                    // 12.355 becomes 12.36. It adds no trailing zeros, so 12.5 shows as 12.5元.
                    this.feiyong = decimal.Round(decimal.Parse(this.feiyong),2) + "元";                    
                }


               // The slot times come from this schedule's hxlx '6' row for the given number and
               // are shown as start-end.
               string his6 = "select ghhx,jlzt,kssj,jssj,sjd,''  from GH_YY_PBZBMX_HX a (nolock)   \r\n" +
                  "  where pbmxid ='" + SqlValue(pbmxid) + "' and ghhx='" + SqlValue(ghhx) + "'   and a.hxlx='6'";
                 System.Data.DataTable dt6 = SelraDex.DBUtility.DbHelperSQL.QueryHIS(his6, wid, "HIS").Tables[0];
                if (dt6.Rows.Count > 0)
                {
                    this.guahaoshiduan = dt6.Rows[0]["kssj"].ToString() + "-" + dt6.Rows[0]["jssj"].ToString();
                }
                string his7 = "select * from SF_BRXXK WHERE cardno='" + SqlValue(id) + "'";
                System.Data.DataTable dt7 = SelraDex.DBUtility.DbHelperSQL.QueryHIS(his7, wid, "HIS").Tables[0];
                if (dt7.Rows.Count > 0)
                {
                    this.guahaoname = dt7.Rows[0]["hzxm"].ToString();
                    // shenfenzheng is filled from the cardno column.
                    this.shenfenzheng = dt7.Rows[0]["cardno"].ToString();
                }
            }
        }
 
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            int ret0 = 0;
            long xh;
            // The cancel goes ahead only when xh parses as a long and the card id from the query
            // equals the card saved in session by inputcard.
            if (long.TryParse(yyxh, out xh) && id == (Session[SessionCardNo] as string))
            {
                // xh is already a parsed long, so it is written into the text directly, while the
                // card number goes in as a parameter. The subquery limits the delete to bookings
                // of that card's patient.
                string delsql = "delete  from GH_SH_GHYYK where xh=" + xh + " and patid in (select patid from SF_BRXXK where cardno=@cardno)";
                ret0 = SelraDex.DBUtility.DbHelperSQL.ExecuteSqlHIS(delsql, wid, new System.Data.SqlClient.SqlParameter("@cardno", id));
            }
            // Zero deleted rows, including the case where the check above failed, means the
            // booking is treated as already gone.
            if (ret0 > 0)
            {
                // Frees the slot by setting a booked row (jlzt 1) back to 0. The message is sent
                // only if this update changed a row.
                string sql = "update GH_YY_PBZBMX_HX set jlzt = 0 where pbmxid = '" + SqlValue(pbmxid) + "'  and ghhx = '" + SqlValue(ghhx) + "'  AND jlzt=1 ";
                int ret = SelraDex.DBUtility.DbHelperSQL.ExecuteSqlHIS(sql, wid);
                if (ret > 0)
                {
                    WeiXinCRMComm xvent = new WeiXinCRMComm();
                    string err1 = "";
                    string accesstoken1 = xvent.getAccessToken(wid, out err1);
                    StringBuilder messag1 = new StringBuilder();
                    // The JSON is built by concatenation. The fields GetYYInfo filled during
                    // Page_Load supply the patient name, date, time slot, doctor and department.
                    messag1.Append("{\"touser\":\"" + openid + "\",");
                    messag1.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                    messag1.Append("\"url\":\"\",");
                    messag1.Append("\"topcolor\":\"#FF0000\",");
                    messag1.Append("\"data\":{");
                    messag1.Append("\"first\":{\"value\":\"您好，您预约的号源已经成功取消。取消号源信息如下：\",\"color\":\"#173177\"},");
                    messag1.Append("\"keynote1\":{\"value\":\"" + this.guahaoname + "\",\"color\":\"#173177\"},");
                    messag1.Append("\"keynote2\":{\"value\":\"" + this.zxrq + "["+this.guahaoshiduan+"]\",\"color\":\"#173177\"},");
                    messag1.Append("\"keynote3\":{\"value\":\"" + this.ysname + "\",\"color\":\"#173177\"},");
                    messag1.Append("\"keynote4\":{\"value\":\"示例健康诊所\",\"color\":\"#173177\"},");
                    messag1.Append("\"remark\":{\"value\":\"就诊科室：" + this.keshimc + "\",\"color\":\"#173177\"}}}");
                    string postdata = messag1.ToString();
                    string err2 = Send(accesstoken1, postdata);
                }
            }
            else
            {
                string msg = "WarningShow.aspx?Msg=预约信息已经不存在!";
                Response.Redirect(msg);
            }
        }


        /// <summary>
        /// 模板消息
        /// </summary>
        /// <param name="access_token">全局token</param>
        /// <param name="postData">json参数内容</param>
        /// <returns></returns>
        public static string Send(string access_token, string postData)
        {
            // Posts the JSON body to the WeChat template message endpoint, passing the access
            // token as a query value, and returns the response text.
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }

        public static string PostUrl(string url, string postData)
        {
            // The body is sent as UTF-8 bytes, and ContentLength is set from their count before
            // the stream is written. The response is read back as UTF-8 text.
            var requestData = Encoding.UTF8.GetBytes(postData);

            var request = WebRequest.Create(url) as HttpWebRequest;
            CookieContainer cookieContainer = new CookieContainer();
            request.CookieContainer = cookieContainer;
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = requestData.Length;
            var requestStream = request.GetRequestStream();
            requestStream.Write(requestData, 0, requestData.Length);
            requestStream.Close();
            using (var response = request.GetResponse() as HttpWebResponse)
            using (var responseStream = response.GetResponseStream())
            using (var streamReader = new StreamReader(responseStream, Encoding.UTF8))
            {
                var responseHtml = streamReader.ReadToEnd();
                return responseHtml;
            }
        }

        protected void btnReset_OnClick(object sender, EventArgs e)
        {
            // Moves the browser back two entries in its history and stops the response.
            Response.Write("<script>history.go(-2);</script>");
            Response.End();
        }
    }
}

/*
 * Confirms the booking of one appointment slot for a user reached through a WeChat openid.
 * Page_Load reads the slot, doctor, department and patient-detail keys from the query string and
 * calls GetYYInfo on every request. GetYYInfo fills the display fields and zxrq, which
 * btnPost_OnClick later reuses. btnPost_OnClick resolves the patient, refuses a repeat booking,
 * claims the slot with a conditional update and inserts the booking. It then reads back the new
 * row's xh and posts a template message through Send and PostUrl before redirecting. Failures
 * found by its checks end in a redirect to a warning page carrying a message.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.WeiXinComm;
using SelraDex.DBUtility;
using SelraDex.Templates;
using System.Xml.XPath;

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YYQR : weixin.WeiXinPage
    {
        /// <summary>
        /// Page fields are not kept between requests, so Page_Load refills these from the query
        /// string on every request, postbacks included.
        /// </summary>
        public string openid = "";
        public int wid = 0;
        public string pbmxid = "";
        public string yscode = "";
        public string id = "";
        public string ghhx = "";
        public string ksdm = "";
        /// <summary>
        /// zxrq does not come from the query string: GetYYInfo fills it from the first schedule
        /// row, and btnPost_OnClick puts it into the message's keyword5.
        /// </summary>
        public string zxrq = "";
        BLL.YY_UserMain bllYYMain = new BLL.YY_UserMain();

        /// <summary>
        /// 科室名称
        /// </summary>
        public string keshimc = "";
        /// <summary>
        /// 医生姓名
        /// </summary>
        public string ysname = "";
        /// <summary>
        /// 医生职称
        /// </summary>
        public string yszhicheng = "";
        /// <summary>
        /// 挂号费和诊疗费
        /// </summary>
        public string feiyong = "";

        /// <summary>
        /// 挂号时段
        /// </summary>
        public string guahaoshiduan = "";
        /// <summary>
        /// 挂号名字
        /// </summary>
        public string guahaoname = "";
        /// <summary>
        /// 身份证号码
        /// </summary>
        public string shenfenzheng = "";
        /// <summary>
        /// Built only on the first, non-postback request; on a postback it stays empty because the
        /// field starts empty on each request.
        /// </summary>
        public string BottomMenu = "";

        /// <summary>
        /// GetYYInfo runs before the IsPostBack check, and Page_Load runs before control events, so
        /// the display fields and zxrq are already filled when btnPost_OnClick runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            pbmxid = MyCommFun.QueryString("pbmxid");
            yscode = MyCommFun.QueryString("yscode");
            id = MyCommFun.QueryString("id");
            ghhx = MyCommFun.QueryString("ghhx");
            ksdm = MyCommFun.QueryString("ksdm");
            GetYYInfo();
            if (!IsPostBack)
            {
                // openid is URL-encoded for the query string and then JavaScript-string-encoded,
                // because this link sits inside a quoted onclick handler; the href two lines down
                // is HTML-attribute-encoded instead.
                this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(openid)) + "&wid=" + wid + "'\">免费咨询</span></li>";
                 this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(openid)) + "\">手机预约</a></li>";
                this.BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
           
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into an empty string; for example a'b becomes a''b.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs three queries through QueryHIS and then one through Query. Each query writes its
        /// fields only when it returns rows, so otherwise a field keeps its empty default. Nothing
        /// after the first query runs unless that query finds the slot for pbmxid and yscode.
        /// </summary>
        protected void GetYYInfo()
        {
            string sqlPbmxid = "select a.pbmxid,a.zxrq,a.zzlx,d.name,a.ghhxzs,  \r\n"
                            + "sum(case when b.jlzt in (1,2) then 1 else 0 end),--已预约总数 包括已预约和已确认  \r\n"
                            + "sum(case when b.jlzt = 0 then 1 else 0 end) as sysl,  \r\n"
                            + "sum(case when b.jlzt = 0 then 1 else 0 end)  \r\n"
                            + "from GH_YY_PBZBMX a(nolock) inner join GH_YY_PBZBMX_HX b(nolock) on a.pbmxid = b.pbmxid  \r\n"
                            + "       inner join GH_YY_PBZB c(nolock)      on a.pbzbid = c.pbzbid  \r\n"
                            + "       inner join GH_YY_ZZLX d(nolock)      on a.zzlx=d.id  \r\n"
                            + "where a.pbmxid ='" + SqlText(pbmxid) + "' and a.pbkm = '" + SqlText(yscode) + "' and c.pbkmlx = 0        and b.hxlx='0' group by a.pbmxid,a.zxrq,a.zzlx,a.ghhxzs,d.name";
            // Only zxrq is taken from this result; the counts in its select list are not read
            // here.
            DataTable dttemp1 = DbHelperSQL.QueryHIS(sqlPbmxid, wid, "HIS").Tables[0];
            if (dttemp1.Rows.Count > 0)
            {
                zxrq = dttemp1.Rows[0]["zxrq"].ToString();
                // The between uses zxrq for both bounds, so it matches that one date only. The
                // feiyong column adds the two xmdj prices reached through ghfdm and zlfdm.
                string sql = "select distinct c.id,c.name,c.zc_mc,'',c.ks_id,c.ks_mc,c.zglb,c.py,c.wb,e.xmdj+f.xmdj as feiyong,b.zxrq  \r\n"
                           + "from GH_YY_PBZB a(nolock) inner join GH_YY_PBZBMX b(nolock)  on a.pbzbid = b.pbzbid  \r\n"
                           + "                          inner join YY_ZGBMK c(nolock) on a.pbkm = c.id  \r\n"
                           + "                          inner join YY_SFXXMK e(nolock) on b.ghfdm=e.id  \r\n"
                           + "                          inner join YY_SFXXMK f(nolock) on b.zlfdm=f.id   \r\n"
                           + "                          inner join GH_YY_PBZBMX_HX g (nolock) on b.pbmxid=g.pbmxid and g.jlzt=0  \r\n"
                           + "                          inner join YY_KSBMK i (nolock) on (c.ks_id=i.id and i.yydm='01')  \r\n"
                           + "where b.zxrq between '" + SqlText(zxrq) + "' and '" + SqlText(zxrq) + "'  and a.pbkmlx = 0 and b.jlzt=0  and ks_id='" + SqlText(ksdm) + "' and c.id='" + SqlText(yscode) + "'";
                DataTable dt = DbHelperSQL.QueryHIS(sql, wid, "HIS").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    keshimc = dt.Rows[0]["ks_mc"].ToString();
                    ysname = dt.Rows[0]["name"].ToString();
                    yszhicheng = dt.Rows[0]["zc_mc"].ToString();
                    string fee = dt.Rows[0]["feiyong"].ToString();

                    // decimal.Round to 2 places lowers the scale but never pads, so 30.000 gives
                    // 30.00元 while 12.5 stays 12.5元. decimal.Parse uses the current culture and
                    // throws on the empty string that a null column gives.
                    feiyong = decimal.Round(decimal.Parse(fee), 2) + "元";
                }

                //-----获取挂号时段
                string strSql = "select ghhx,jlzt,kssj,jssj,sjd,''  from GH_YY_PBZBMX_HX a (nolock)   \r\n"+
                                "  where pbmxid ='" + SqlText(pbmxid) + "' and ghhx='" + SqlText(ghhx) + "'   and a.hxlx='6'";
                // Shows the slot as kssj-jssj, taken from the row with hxlx 6 for this pbmxid and
                // ghhx; btnPost_OnClick repeats this query.
                DataTable dtGhBb = DbHelperSQL.QueryHIS(strSql, wid, "HIS").Tables[0];
                if(dtGhBb.Rows.Count > 0)
                {
                    guahaoshiduan = dtGhBb.Rows[0]["kssj"].ToString() + "-" + dtGhBb.Rows[0]["jssj"].ToString();
                }
                //----获取挂号人的姓名
                string mysql = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel\r\n" +
                                 "FROM    YY_UserDetail WHERE id='" + SqlText(id) + "' AND mainid IN (SELECT id FROM YY_UserMain WHERE openid=@openid)";

                // The detail row must belong to a main record with this openid. An id whose main
                // record has a different openid returns no row and leaves guahaoname and
                // shenfenzheng empty.
                DataTable mydtSql = DbHelperSQL.Query(mysql, new SqlParameter("@openid", openid)).Tables[0];
                if (mydtSql.Rows.Count > 0)
                {
                    guahaoname = mydtSql.Rows[0]["cardname"].ToString();
                    shenfenzheng = mydtSql.Rows[0]["cardno"].ToString();
                }
            }
        }
        /// <summary>
        /// Each lookup feeds the next: the detail row gives cardno, cardno gives patid, and patid
        /// gives hzxm and blh for the insert. Response.Redirect(string) ends the request, so each
        /// redirect below stops the handler at that point.
        /// </summary>
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            //获取信息
            string mysql = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel\r\n" +
                            "FROM    YY_UserDetail WHERE id='" + SqlText(id) + "' AND mainid IN (SELECT id FROM YY_UserMain WHERE openid=@openid)";

            DataTable mydtSql = DbHelperSQL.Query(mysql, new SqlParameter("@openid", openid)).Tables[0];
            if (mydtSql.Rows.Count > 0)
            {
                //获取patid 判断病人是否已经存在
                string strPatid = "SELECT patid FROM SF_BRXXK WHERE cardno='" + SqlText(mydtSql.Rows[0]["cardno"].ToString().Trim()) + "'";
                DataTable dtPatidSql = DbHelperSQL.QueryHIS(strPatid, wid, "HIS").Tables[0];
                if (dtPatidSql.Rows.Count > 0)
                {
                    string sqlGH1 = "select hzxm,blh from SF_BRXXK(nolock) where patid='" + SqlText(dtPatidSql.Rows[0]["patid"].ToString()) + "'";
                    DataTable dttemp1 = DbHelperSQL.QueryHIS(sqlGH1, wid, "HIS").Tables[0];
                    if (dttemp1.Rows.Count > 0)
                    {
                        //判断是否已预约过该医生
                        string sql1 = "select 1 from GH_SH_GHYYK a(nolock) where a.zjxh = '" + SqlText(pbmxid) + "' and a.jlzt in (0,1) and a.patid='" + SqlText(dtPatidSql.Rows[0]["patid"].ToString()) + "'";
                        DataTable dt1 = DbHelperSQL.QueryHIS(sql1, wid, "HIS").Tables[0];
                        if (dt1.Rows.Count > 0)
                        {
                            string warnStr = "../../chengshifuwu/WarningShow.aspx?Msg=患者已经预约过该医生，不能重复预约！";
                            Response.Redirect(warnStr);
                        }
                        else
                        {
                            //挂号费诊疗费获取
                            string strGhfZlf = "select a.pbkmlx,b.zxrq,c.xmdj,d.xmdj from GH_YY_PBZB a(nolock), GH_YY_PBZBMX b(nolock),YY_SFXXMK c(nolock),YY_SFXXMK d(nolock)  \r\n"
                                          + "where a.pbzbid=b.pbzbid and b.pbmxid='" + SqlText(pbmxid) + "' and b.ghfdm=c.id and b.zlfdm=d.id ";
                            DataTable dtGhfZlf = DbHelperSQL.QueryHIS(strGhfZlf, wid, "HIS").Tables[0];
                            // Without this row the insert would have no yyrq value, so the handler
                            // stops here.
                            if (dtGhfZlf.Rows.Count == 0)
                            {
                                Response.Redirect("../../chengshifuwu/WarningShow.aspx?Msg=未找到排班信息!请重新预约");
                                return;
                            }

                            string str = "";
                            // When pbkmlx is 0, pbkm is joined to YY_ZGBMK, which gives both
                            // department and doctor. Any other value joins pbkm to YY_KSBMK and
                            // leaves ysdm and ysmc empty.
                            if (dtGhfZlf.Rows[0]["pbkmlx"].ToString() == "0")
                            {
                                str = "select b.ks_id as ksdm,b.ks_mc as ksmc,b.id as ysdm,b.name as ysmc from  GH_YY_PBZBMX a(NOLOCK),YY_ZGBMK b(NOLOCK) where a.pbkm=b.id AND a.pbmxid='" + SqlText(pbmxid) + "' ";
                            }
                            else
                            {
                                str = " select b.id as ksdm,b.name as ksmc,'' as ysdm,'' as ysmc from  GH_YY_PBZBMX a(NOLOCK),YY_KSBMK b(NOLOCK) where a.pbkm=b.id AND a.pbmxid='" + SqlText(pbmxid) + "'";
                            }
                            DataTable dt = DbHelperSQL.QueryHIS(str, wid, "HIS").Tables[0];

                            //-----获取挂号时段 获取挂号时段
                            string strSql = "select ghhx,jlzt,kssj,jssj,sjd,''  from GH_YY_PBZBMX_HX a (nolock)   \r\n" +
                                              "  where pbmxid ='" + SqlText(pbmxid) + "' and ghhx='" + SqlText(ghhx) + "'   and a.hxlx='6'";
                            // Re-reads the slot row because the insert below needs its sjd column
                            // and the message needs guahaoshiduan.
                            DataTable dtGhBb = DbHelperSQL.QueryHIS(strSql, wid, "HIS").Tables[0];
                            if (dtGhBb.Rows.Count > 0)
                            {
                                guahaoshiduan = dtGhBb.Rows[0]["kssj"].ToString() + "-" + dtGhBb.Rows[0]["jssj"].ToString();
                            }
                            //----获取挂号时段

                            #region
                            //判断号源是否锁定  
                            string sqlgh1 = "select jlzt from GH_YY_PBZBMX_HX  where pbmxid = '" + SqlText(pbmxid) + "'  and ghhx = '" + SqlText(ghhx) + "'  AND jlzt=0 ";//--未预约的model号
                            DataTable dtgh = DbHelperSQL.QueryHIS(sqlgh1, wid, "HIS").Tables[0];
                            int rowsLock = 0;
                            // The update is tried only when exactly one row with jlzt 0 matches;
                            // zero or several rows leave rowsLock at 0. Its own AND jlzt=0 guard
                            // means only a request that still finds jlzt 0 changes the row.
                            if (dtgh.Rows.Count == 1)
                            {
                                //锁定号源
                                rowsLock = DbHelperSQL.ExecuteSqlHIS("update GH_YY_PBZBMX_HX set jlzt = 1 where pbmxid = @pbmxid and ghhx = @ghhx AND jlzt=0", wid, new SqlParameter("@pbmxid", pbmxid), new SqlParameter("@ghhx", ghhx));
                            }
                            // rowsLock is 1 only when this request moved the slot's jlzt from 0 to
                            // 1; otherwise the user is told the slot is already taken.
                            if (rowsLock == 1)
                            {
                                //插入挂号表1
                                string sql3 = @"insert into GH_SH_GHYYK
                                              ( patid ,blh   , hzxm  , ysdm  ,  ksdm  , lrrq  , czyh  ,jlzt  , memo  ,  zjxh  ,   yyrq  ,           xhlb  , yyxh  ,sjd   , yybz ,yyghlb,Child_sjd )   
                                                VALUES ('" + SqlText(dtPatidSql.Rows[0]["patid"].ToString()) + "','" + SqlText(dttemp1.Rows[0]["blh"].ToString()) + "','" + SqlText(dttemp1.Rows[0]["hzxm"].ToString()) + "','" + SqlText(dt.Rows[0]["ysdm"].ToString()) + "','" + SqlText(dt.Rows[0]["ksdm"].ToString()) + "'" +
                                            ",convert(varchar,getdate(),112) + convert(varchar,getdate(),8),'888888','0','微信预约','" + SqlText(pbmxid) + "','" + SqlText(dtGhfZlf.Rows[0]["zxrq"].ToString()) + "','6','" + SqlText(ghhx) + "','" + SqlText(guahaoshiduan) + "','3','2','"+ SqlText(dtGhBb.Rows[0]["sjd"].ToString()) +"' )      ";
                                // The insert reads row 0 of dt and dtGhBb, so both queries must
                                // have returned a row. lrrq joins convert styles 112 (yyyymmdd)
                                // and 8 (hh:mi:ss) without a separator, so later times also sort
                                // later as text.
                                int rows = DbHelperSQL.ExecuteSqlHIS(sql3, wid);
                                if (rows > 0)
                                {
                                    #region 更改预约记录表状态，更新挂号序号表

                                    // Takes the newest row for this patid with czyh 888888 and
                                    // jlzt 0, ordered by the lrrq text, as the row just inserted;
                                    // its xh goes into the detail link.
                                    string strSqlHisXh = "select * from  GH_SH_GHYYK  where patid='" + SqlText(dtPatidSql.Rows[0]["patid"].ToString()) + "' and czyh='888888' and jlzt='0'    order by lrrq desc";
                                    DataTable dtHisXh = DbHelperSQL.QueryHIS(strSqlHisXh, wid, "HIS").Tables[0];
                                    string xh = "";//数据库挂号序号
                                    string xhlb = "1";//挂号类别
                                    string yyghlb = "";//预约挂号类别
                                    WeiXinCRMComm wx = new WeiXinCRMComm();
                                    string errorInfo = "";
                                    string strAccessToken = wx.getAccessToken(wid, out errorInfo);
                                    StringBuilder strData = new StringBuilder();

                                    if (dtHisXh.Rows.Count > 0)
                                    {
                                        xh = dtHisXh.Rows[0]["xh"].ToString();
                                    }
                                    // keyword1 and keyword2 come from the detail row and keyword3
                                    // and keyword4 from dt. keyword5 joins zxrq from GetYYInfo
                                    // with the slot time, giving a date followed by, for example,
                                    // [08:00-08:30].
                                    strData.Append("{\"touser\":\"" + this.openid + "\",");
                                    strData.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                                    strData.Append("\"url\":\"http://booking.example/sytaren/yyxx/YYJLSELDetail.aspx?id=" + id + "&openid=" + openid + "&wid=" + wid + "&pbmxid=" + pbmxid + "&yscode=" + yscode + "&ghhx=" + ghhx + "&ksdm=" + ksdm + "&xh=" + xh + "\",");
                                    strData.Append("\"topcolor\":\"#FF0000\",");
                                    strData.Append("\"data\":{");
                                    strData.Append("\"first\":{\"value\":\"您好，您已预约成功\",\"color\":\"#173177\"},");
                                    strData.Append("\"keyword1\":{\"value\":\""+ mydtSql.Rows[0]["cardname"].ToString().Trim() +"\",\"color\":\"#173177\"},");
                                    strData.Append("\"keyword2\":{\"value\":\""+ mydtSql.Rows[0]["cardno"].ToString().Trim() +"\",\"color\":\"#173177\"},");
                                    strData.Append("\"keyword3\":{\"value\":\"" + dt.Rows[0]["ksmc"].ToString() + "\",\"color\":\"#173177\"},");
                                    strData.Append("\"keyword4\":{\"value\":\"" + dt.Rows[0]["ysmc"].ToString()+ "\",\"color\":\"#173177\"},");
                                    strData.Append("\"keyword5\":{\"value\":\""+ zxrq + " ["+ guahaoshiduan +"]\",\"color\":\"#173177\"},");
                                    strData.Append("\"remark\":{\"value\":\"温馨提醒：请您于就诊前半个小时持就诊卡到" + dt.Rows[0]["ksmc"].ToString() + "护士分诊台办理挂号手续\",\"color\":\"#173177\"}}}");

                                    string sendjson = strData.ToString();
                                    // The success redirect below follows whatever body Send
                                    // returns.
                                    string bodyString = Send(strAccessToken, sendjson);

                                    string msgStr = "../../chengshifuwu/MessageShow.aspx?Msg=预约成功!请您按时就诊";
                                    Response.Redirect(msgStr);

                                    #endregion
                                }
                                else
                                {
                                    // When the insert writes no row, the slot claimed above is
                                    // released by moving jlzt from 1 back to 0, so it can be
                                    // booked again.
                                    DbHelperSQL.ExecuteSqlHIS("update GH_YY_PBZBMX_HX set jlzt = 0 where pbmxid = @pbmxid and ghhx = @ghhx AND jlzt=1", wid, new SqlParameter("@pbmxid", pbmxid), new SqlParameter("@ghhx", ghhx));
                                    Response.Redirect("../../chengshifuwu/WarningShow.aspx?Msg=预约失败!请重新预约");
                                }
                            }
                            else
                            {
                                Response.Redirect("../../chengshifuwu/WarningShow.aspx?Msg=该号源已被预约!请重新选择");
                            }

                            #endregion
                        }
                    }
                    else
                    {
                        string normalStr = "../../chengshifuwu/WarningShow.aspx?Msg=未找到病人信息!请重新预约";
                        Response.Redirect(normalStr);
                    }
                }
                else
                {
                    string strCard = "../../chengshifuwu/WarningShow.aspx?Msg=未找到卡信息!请重新预约";
                    Response.Redirect(strCard);
                }

            }
            else
            {
                string strCard = "../../chengshifuwu/WarningShow.aspx?Msg=未找到登记卡号!请重新预约";
                Response.Redirect(strCard);
            }
        }
        /// <summary>
        /// 发送模板消息
        /// </summary>
        /// <param name="access_token">调用接口凭证</param>
        /// <param name="postData">JSON格式的包体</param>
        /// <returns>返回接口响应内容</returns>
        public static string Send(string access_token, string postData)
        {
            // access_token is placed into the query string exactly as given, without URL encoding.
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }
        /// <summary>
        /// Sends the string as a UTF-8 body and returns the whole response body decoded as UTF-8.
        /// Each call uses a new CookieContainer, so no cookies carry over between calls.
        /// GetResponse throws WebException on error status codes, and that exception reaches the
        /// caller.
        /// </summary>
        public static string PostUrl(string url, string postData)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(postData);

            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            CookieContainer cookieContainer = new CookieContainer();
            request.CookieContainer = cookieContainer;
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // ContentLength has to be set before GetRequestStream is called, and it must equal the
            // byte count rather than the character count.
            request.ContentLength = bytes.Length;
            Stream outstream = request.GetRequestStream();
            outstream.Write(bytes, 0, bytes.Length);
            // The request stream is closed before GetResponse, so the body is complete when the
            // response is requested.
            outstream.Close();
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            using (Stream instream = response.GetResponseStream())
            using (StreamReader sr = new StreamReader(instream, Encoding.UTF8))
            {
                string content = sr.ReadToEnd();

                return content;
            }
        }

        /// <summary>
        /// The click is itself a postback, so going back two history entries skips both the
        /// postback result and the page's first load. Response.End stops the rest of the page from
        /// rendering after the script.
        /// </summary>
        protected void btnReset_OnClick(object sender, EventArgs e)
        {
            Response.Write("<script language=javascript>history.go(-2);</script>");
            Response.End();
        }
    }
}

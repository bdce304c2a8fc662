/*
 * Confirms an outpatient registration for a WeChat user in two stages. On every request, GetYYInfo
 * finds the patient by cardno and calls usp_web_webtrans_B201 to price the registration, keeping
 * zje, ysje, sjh and ghxh in fields. btnPost_OnClick passes those fields to usp_web_webtrans_B202.
 * On success it inserts rows into OUTP_FZ_ZQJHJL and OUTP_FZ_ZJJHJL, sends a WeChat template
 * message through Send and PostUrl, and redirects with the queue number. Any failure redirects to
 * a warning page.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using System.Data.SqlClient;
using System.Net;
using System.IO;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.WeiXinComm;
using SelraDex.Model;
using SelraDex.BLL;
namespace SelraDex.Web.sytaren.ghxx
{
    public partial class GHQR : SelraDex.Web.weixin.WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string ksname = "";
        public string kscode = "";
        public string id = "";
        public string cardno = ""; 

        /// <summary>
        /// sjh, zje, ysje and ghxh hold the B201 result and are not kept in view state; they are
        /// valid during a postback only because GetYYInfo refills them before the click event
        /// fires.
        /// </summary>
        public string sjh = "";
        public string zxrq = "";
        public string hzxm = "";
        public string zje = "";
        public string ysje = "";
        public string ghxh = "";
        public string sex = "";
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();

        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            this.wid = MyCommFun.RequestInt("wid");
            this.openid = MyCommFun.QueryString("openid");
            this.ksname = MyCommFun.QueryString("ksname");
            kscode = MyCommFun.QueryString("kscode");
            this.id = MyCommFun.QueryString("id");
            this.cardno = MyCommFun.QueryString("cardno");

            // The hidden fields take query values only on first load; on postback they keep the
            // posted values, which the click handler reads for cardno, kscode and ksname.
            if (!IsPostBack)
            {
                this.hidopenid.Value = openid;
                this.hidwid.Value = wid.ToString();
                this.hidcardno.Value = cardno;
                this.hidkscode.Value = kscode;
                this.hidksname.Value = ksname;
            }
            

            // Runs outside the IsPostBack check so the price fields are recomputed before
            // btnPost_OnClick; a redirect inside it ends the request before the menu is built.
            GetYYInfo();

            if (!IsPostBack)
            {
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&wid=" + wid.ToString() + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid.ToString() + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid.ToString() + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        /// <summary>
        /// Doubles apostrophes so a value can sit inside a single-quoted SQL literal, and turns
        /// null into an empty string; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlSafe(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        #region 获取预约相关基础信息
        /// <summary>
        /// Reads patid, hzxm and sex from the first SF_BRXXK row matching cardno, then calls B201
        /// with that patid and the department code and name. An F in the first result column means
        /// rejection, with the reason in the second column sent to the warning page. Otherwise zje,
        /// ysje, sjh and ghxh come from the first row. No patient row or an empty result also
        /// redirects.
        /// </summary>
        protected void GetYYInfo()
        {
            string swhere_hzxx = "SELECT patid,hzxm,sex FROM SF_BRXXK WHERE cardno='" + SqlSafe(this.cardno) + "'";
            DataTable tableYHBZK = DbHelperSQL.QueryHIS(swhere_hzxx, wid, "HIS").Tables[0];
            if (tableYHBZK.Rows.Count > 0)
            {
                this.hzxm = tableYHBZK.Rows[0]["hzxm"].ToString();
                this.sex = tableYHBZK.Rows[0]["sex"].ToString();
                //挂号金额获取
                IDataParameter[] paraghf ={
                                    new SqlParameter("@patid",tableYHBZK.Rows[0]["patid"].ToString()),
                                    new SqlParameter("@ksdm",this.kscode),
                                    new SqlParameter("@ksmc",this.ksname),
                                    new SqlParameter("@ghlb","0"),
                                    new SqlParameter("@pbmxxh","-1"),
                                    new SqlParameter("@czyh","888888"),
                                   };
                // The third argument names the result table ghxx, and the table is fetched back by
                // that name.
                DataTable tableghxx = DbHelperSQL.RunProcedureHIS("usp_web_webtrans_B201", paraghf, "ghxx", wid, "HIS").Tables["ghxx"];
                if (tableghxx.Rows.Count > 0)
                {
                    if (tableghxx.Rows[0][0].ToString() == "F")
                    {
                        string swarn = "../../chengshifuwu/WarningShow.aspx?Msg=" + tableghxx.Rows[0][1].ToString();
                        Response.Redirect(swarn);
                    }
                    else
                    {
                        this.zje = tableghxx.Rows[0]["zje"].ToString();
                        this.ysje = tableghxx.Rows[0]["ysje"].ToString();
                        this.sjh = tableghxx.Rows[0]["sjh"].ToString();
                        this.ghxh = tableghxx.Rows[0]["ghxh"].ToString();
                    }
                }
                else
                {
                    string swarn = "../../chengshifuwu/WarningShow.aspx?Msg=挂号失败";
                    Response.Redirect(swarn);
                }
            }
            else
            {
                string swarn = "../../chengshifuwu/WarningShow.aspx?Msg=未找到病人信息!请重新选择就诊卡";
                Response.Redirect(swarn);
            }
        }
        #endregion
        /// <summary>
        /// Depends on ghxh, zje, ysje and sjh set by GetYYInfo earlier in this same request; sjh is
        /// passed both as the settlement number and as zflsh.
        /// </summary>
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
             //判断挂号有效性的存储过程

                IDataParameter[] paragh ={
                                    new SqlParameter("@ghxh",this.ghxh),
                                    new SqlParameter("@zje",this.zje),
                                    new SqlParameter("@zffs","2"),
                                     new SqlParameter("@sfje",this.ysje),
                                     new SqlParameter("@ghlb","0"),
                                      new SqlParameter("@czyh","888888"),
                                       new SqlParameter("@zflsh",this.sjh),
                                   };
                DataTable table = DbHelperSQL.RunProcedureHIS("usp_web_webtrans_B202", paragh, "ghqr", wid, "HIS").Tables["ghqr"];
                // As with B201, an F in the first column means rejection, with the reason in the
                // second, and an empty table means failure. On success the hzxh column of the
                // first row is the queue number used for the log lookup, the message and the final
                // redirect.
                if (table.Rows.Count > 0)
                {
                    if (table.Rows[0][0].ToString() == "F")
                    {
                        string swarn = "../../chengshifuwu/WarningShow.aspx?Msg=" + table.Rows[0][1].ToString();
                        Response.Redirect(swarn);
                    }
                    else
                    {
                        #region

                        //3、插入挂号记录日志表                   
                        //4、插入病人挂号记录主队列表OUTP_FZ_ZJJHJL
                        #region 挂号完成后插入队列记录


                        string swhere_hzxx = "SELECT patid, blh, hzxm, wb, py, cardno, zypatid, sbh, qtkh, sfzh, sex, birth, lxdz, lxdh, yzbm, lxr, ybdm, pzh, dwbm, dwmc, qxdm, zhje, ljje, zhszrq, zjrq, czyh, lrrq, tybz, \r\n                      cardtype, zhbz, memo, csd_s, csd_x, ghbz, ylxm, dyid, centerid, hyzk, ekfmxm, czrq, gms, xgh, cth, mrh, qth, xlmc, brjob, brnldw, brnldw1, email, gjbm, gxybz, \r\n                      gxycbcs, gxyszbz, gzdm, jgsrq, jkdabz, lxr_s, lxsj, mzzyk, qysj, qytt, qyys, spzlx, ssdw, tsbz, tyczyh, tyrq, xl, zcbm, ztqk, zwbm, zydm, rylb, fzid, grxp, tjlb_id, \r\n                      mzdm, bmmc, shhjh, zggh, lxdz_s, lxdz_x, zl, xyclcs, chssid, bkh, mzdblh, zrysdm, ssks, nsccy, gxrq, dahid, empi, fzname, gwydm, jhrsfzh, jhrxm, jhrzjlx, qybrsyid, \r\n                      sfzly, tsbzdmjh, zcbz, zcsq, zjghxh, zjlx, zzid, bjh, ybzxlsh, grbh, dzqbye, ay, birthtime, bmbz, bmdm, bmhm, hfbz, qebzkh, tsts, txfwbz, xxmc, yhdm, yynr FROM SF_BRXXK WHERE cardno='" + SqlSafe(this.hidcardno.Value.ToString()) + "'";
                        // Re-reads the full patient record by the posted cardno; the insert below
                        // reads Rows[0] from it, so a patient row must exist at this point.
                        DataTable tableYHBZK = DbHelperSQL.QueryHIS(swhere_hzxx, wid, "HIS").Tables[0];//获取病人信息

                        //挂号记录日志表
                        string swhere_cfjl = "select *  from GH_GHZDK (nolock) where jssjh='" + sjh + "' and ghhx='" + table.Rows[0]["hzxh"].ToString() + "'";
                        // Finds the registration log row by jssjh equal to sjh and ghhx equal to
                        // hzxh; its ghhx becomes GHXH in the queue insert, so this row must exist.
                        DataTable tableghjlz = DbHelperSQL.QueryHIS(swhere_cfjl, wid, "HIS").Tables[0];
                        string zd_qybs = "";
                        string zd_qybsdm = "";
                        string zd_qyys = "";
                        string zd_qyysmc = "";
                        string ks_qybsdm = "";
                        string swhere_ks = "select ID, NAME, ZQDM, PY, WB, DPDZ, IPDZ, DISEX, JLZT, MEMO, FZZT, FZSX, YJHWJZSX, SERVERIP, JZFJPX, IPDZ_EX  from OUTP_FZ_ZJK WHERE ID='" + SqlSafe(hidkscode.Value.ToString()) + "'";
                        // The department row from OUTP_FZ_ZJK supplies ZQDM for ks_qybsdm, and its
                        // ID selects the OUTP_FZ_YSDLXX row whose ZJYSDM, ZJYSMC, ZJDM and ZJMC
                        // fill the four zd_ values. If a lookup finds nothing, the dependent
                        // values stay empty strings and are inserted that way.
                        DataTable tableKS = DbHelperSQL.QueryHIS(swhere_ks, wid, "MZHSZ").Tables[0];
                        if (tableKS.Rows.Count > 0)
                        {
                            ks_qybsdm = tableKS.Rows[0]["ZQDM"].ToString();
                            string swhere_ysqybsdm = "SELECT KSDM, KSMC, CZYH, ZJYSDM, ZJYSMC, IPDZ, WKDZ, DLSJ, ZJDM, ZJMC, DLZT, ZJBZ, SEX, YYPBBZ, KMDM, KMMC  FROM OUTP_FZ_YSDLXX where ZJDM='" + tableKS.Rows[0]["ID"].ToString() + "'";
                            DataTable tableYsqybsdm = DbHelperSQL.QueryHIS(swhere_ysqybsdm, wid, "MZHSZ").Tables[0];
                            if (tableYsqybsdm.Rows.Count > 0)
                            {
                                zd_qybsdm = tableYsqybsdm.Rows[0]["ZJYSDM"].ToString();
                                zd_qybs = tableYsqybsdm.Rows[0]["ZJYSMC"].ToString();
                                zd_qyys = tableYsqybsdm.Rows[0]["ZJDM"].ToString();
                                zd_qyysmc = tableYsqybsdm.Rows[0]["ZJMC"].ToString();
                            }
                            else
                            {
                                zd_qybsdm = "";
                                zd_qybs = "";
                                zd_qyys = "";
                                zd_qyysmc = "";
                            }
                        }
                        else
                        {
                            ks_qybsdm = "";
                        }
                        //当日该科室排队人数
                        string queryStrToday_YYgh3 = "select COUNT(*) FROM         dbo.OUTP_FZ_ZQJHJL WHERE GHRQ LIKE '%" + System.DateTime.Now.ToString("yyyyMMdd") + "%' and KSDM='" + SqlSafe(hidkscode.Value.ToString()) + "' ";

                        DataTable datatable_Yygh3 = DbHelperSQL.QueryHIS(queryStrToday_YYgh3, wid, "MZHSZ").Tables[0];

                        // The statement is built in four pieces whose values must line up one to
                        // one with the column list; GHRQ and FZRQ use yyyyMMdd followed directly
                        // by HH:mm:ss with no separator.
                        string swhere_cf = "INSERT INTO OUTP_FZ_ZQJHJL (GHXH, JSSJH, PATID, BLH, YBDM, CARDNO, YYXH, HZXM, PY, WB, GHRQ, KSDM, KSMC, YSDM, YSMC, GHHX, LYBZ, GHLB, JZYSDM, FZRQ, FZCZYH, ZQDM, \r\n                      ZJDM, ZJMC, CDBZ, FZBZ, ZYDM, ZYMC, SJD, SEX, LXDH, LXDZ, FZHX, DZSJ, YCFZSJ, YYGHLB, JLZT, MEMO, DXTXBZ, DXTXRS, DXTXSJ, BIRTH, DZBZ, DZXH, \r\n                      DYID, DYMC, CAREERID, CAREERNAME, LXDZ_S, LXDZ_X, CSD_S, CSD_X, VIP, ZDJHBZ, KMDM, KMMC,  SJDBZ, SJDMC, CFZBZ, HXQZMC, JZFJPX, \r\n                      JZFJMC, TW, YJDJ, QYYSDM, QYYSMC, JHBZ, CARDTYPE)  \r\n                       VALUES ('" + tableghjlz.Rows[0]["ghhx"].ToString() + "','" + sjh + "','" + tableYHBZK.Rows[0]["patid"].ToString() + "','" + tableYHBZK.Rows[0]["blh"].ToString() + "','1','" + SqlSafe(this.hidcardno.Value.ToString()) + "','0','" + SqlSafe(tableYHBZK.Rows[0]["hzxm"].ToString()) + "'," + "'" + tableYHBZK.Rows[0]["py"].ToString() + "','" + tableYHBZK.Rows[0]["wb"].ToString() + "','" + System.DateTime.Now.ToString("yyyyMMddHH:mm:ss") + "','" + SqlSafe(hidkscode.Value.ToString()) + "','" + SqlSafe(this.hidksname.Value.ToString()) + "',";
                        swhere_cf += "'','','" + ghxh + "','1','0','" + zd_qybsdm + "','" + System.DateTime.Now.ToString("yyyyMMddHH:mm:ss") + "','888888','" + ks_qybsdm + "',";

                        swhere_cf += "'" + zd_qyys + "','" + zd_qyysmc + "','0','1','','','','" + tableYHBZK.Rows[0]["sex"].ToString() + "','" + SqlSafe(tableYHBZK.Rows[0]["lxdh"].ToString()) + "','" + SqlSafe(tableYHBZK.Rows[0]["lxdz"].ToString()) + "','" + (Convert.ToInt32(datatable_Yygh3.Rows[0][0].ToString()) + 1).ToString() + "',";
                        swhere_cf += "'','','0','1','','','','','" + tableYHBZK.Rows[0]["birth"].ToString() + "','0','0','01','本地','','','','','','','0','1','','','0','','1','','','','100.00','','','','1','')";

                        // The second queue insert runs only when the first reports at least one
                        // affected row.
                        if (DbHelperSQL.ExecuteSqlMZHSZ(swhere_cf, Convert.ToInt32(this.hidwid.Value.ToString())) > 0)
                        {
                            //根据队列信息插入日志队列信息
                            //判断日志队列表有没有这个记录
                            string queryStrToday_YY3 = "select COUNT(*) from OUTP_FZ_ZJJHJL WHERE JLRQ  LIKE '%" + System.DateTime.Now.ToString("yyyyMMdd") + "%' AND ZJDM='" + zd_qyys + "' AND BRZT='0'";

                            // Counts today's rows with the same ZJDM and BRZT 0; plus one gives
                            // ZJDLXH, so 2 waiting rows give 3.
                            DataTable datatable_Yyjlp3 = DbHelperSQL.QueryHIS(queryStrToday_YY3, wid, "MZHSZ").Tables[0];

                            //可获取到日志队列的XH
                            string queryStrToday_YY4 = "select MAX(XH) from OUTP_FZ_ZJJHJL";
                            // MAX(XH) over the whole table plus one becomes the new XH, so a
                            // maximum of 120 gives 121.
                            DataTable datatable_Yyjlpxp3 = DbHelperSQL.QueryHIS(queryStrToday_YY4, wid, "MZHSZ").Tables[0];


                            string swhere_cf2 = "INSERT INTO OUTP_FZ_ZJJHJL (XH, PATID, HZXM, ZJDLXH, GHXH, GHHX, KSDM, KSMC, YSDM, YSXM, ZQDM, ZJDM, ZJMC, GHLB, BRZT, SJSJ, ZHJHSJ, JHCS, GHCS, ZQDPSXBZ, ZJBZ, ZYDM, \r\n                      ZYMC, JLRQ, CZYH, MEMO, GHDXTXBZ, GHDXTXCS, SDYSDM, KMDM, KMMC,  CFZBZ, CDBZ) \r\n                      VALUES ('" + (Convert.ToInt32(datatable_Yyjlpxp3.Rows[0][0].ToString()) + 1).ToString() + "','" + tableYHBZK.Rows[0]["patid"].ToString() + "','" + tableYHBZK.Rows[0]["hzxm"].ToString() + "','" + (Convert.ToInt32(datatable_Yyjlp3.Rows[0][0].ToString()) + 1).ToString() + "'," +
                                                                                                                                   "'" + tableghjlz.Rows[0]["ghhx"].ToString() + "','" + ghxh + "','" + SqlSafe(hidkscode.Value.ToString()) + "','" + SqlSafe(hidksname.Value.ToString()) + "','" + zd_qybsdm + "','" + zd_qybs + "','" + ks_qybsdm + "','" + zd_qyys + "','" + zd_qyysmc + "','0','0',";
                            swhere_cf2 += "'','','0','0','','0','','','" + System.DateTime.Now.ToString("yyyyMMddHH:mm:ss") + "','888888','','','','','','','1','0')";

                            // The affected row count of this insert is not checked; the message
                            // and redirect below follow either way.
                            DbHelperSQL.ExecuteSqlMZHSZ(swhere_cf2, Convert.ToInt32(this.hidwid.Value.ToString()));
                        }

                        #endregion

                        //挂号成功之后实施微信消息推送

                        string returnStr = "";
                        WeiXinCRMComm infoCRM = new WeiXinCRMComm();
                        string error = "";
                        // The token is requested with the argument 3, and the error text returned
                        // through out is not consulted before sending.
                        string access_token = infoCRM.getAccessToken(3, out error);

                        StringBuilder sbMessage = new StringBuilder();
                        // The JSON body is built by concatenation; keyword1 to keyword5 carry the
                        // patient name, the current time, the department name, a fixed 未定 and the
                        // hzxh number with 号 appended.
                        sbMessage.Append("{\"touser\":\"" + hidopenid.Value.ToString() + "\",");
                        sbMessage.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                        sbMessage.Append("\"url\":\"http://wx.hospital.example/sytaren/grzx/BindCards.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString() + "\",");
                        sbMessage.Append("\"topcolor\":\"#FF0000\",");
                        sbMessage.Append("\"data\":{");
                        sbMessage.Append("\"first\":{\"value\":\"您好，您的预约挂号已经成功\",\"color\":\"#173177\"},");
                        sbMessage.Append("\"keyword1\":{\"value\":\"" + hzxm + "\",\"color\":\"#173177\"},");//预约登记患者
                        sbMessage.Append("\"keyword2\":{\"value\":\"" + System.DateTime.Now.ToString() + "\",\"color\":\"#173177\"},");
                        sbMessage.Append("\"keyword3\":{\"value\":\"" + ksname + "\",\"color\":\"#173177\"},");
                        sbMessage.Append("\"keyword4\":{\"value\":\"未定\",\"color\":\"#173177\"},");
                        sbMessage.Append("\"keyword5\":{\"value\":\"" + table.Rows[0]["hzxh"].ToString() + "号\",\"color\":\"#173177\"},");
                        sbMessage.Append("\"remark\":{\"value\":\"请您于看诊当日凭此信息，直接前往候诊处排队就诊。\",\"color\":\"#173177\"}}}");
                        string data = sbMessage.ToString();
                        // The reply text is kept in returnStr but does not alter the flow; the
                        // redirect follows whatever WeChat answers.
                        returnStr = Send(access_token, data);

                        #endregion

                        string swarn3 = "../../chengshifuwu/MessageShow.aspx?Msg=挂号成功！挂号序号为" + table.Rows[0]["hzxh"].ToString();
                        // Response.Redirect ends the request, so nothing after it in the handler
                        // runs.
                        Response.Redirect(swarn3);
                    }
                }
                else
                {
                    string swarn = "../../chengshifuwu/WarningShow.aspx?Msg=挂号失败";
                    Response.Redirect(swarn);
                }
        }


       #region 微信模板消息发送
        /// <summary> 
        /// 拼接地址请求格式：https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=ACCESS_TOKEN
        /// </summary> 
        /// <param name="access_token">接口调用凭证</param> 
        /// <param name="postData">发送的内容</param> 
        public static string Send(string access_token, string postData)
        {
            // The token is inserted into the query string with string.Format, and the response
            // body from PostUrl is returned unchanged.
            string urlPoststr = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}";
            return PostUrl(string.Format(urlPoststr, access_token), postData);
        }
        /// <summary> 
        /// 拼接地址请求格式
        /// </summary>
        /// <param name="url"></param>
        /// <param name="postData">拼接字符串</param>
        /// <returns></returns>
        public static string PostUrl(string url, string postData)
        {
            // The body is encoded as UTF-8 so that ContentLength counts bytes rather than
            // characters; for example, ten common Chinese characters give 30 bytes.
            byte[] bytes = Encoding.UTF8.GetBytes(postData);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            CookieContainer cc = new CookieContainer();
            request.CookieContainer = cc;
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = bytes.Length;
            // The request stream has to be written and closed before GetResponse sends the request
            // and waits for the reply.
            Stream outstream = request.GetRequestStream();
            outstream.Write(bytes, 0, bytes.Length);
            outstream.Close();
            // GetResponse throws WebException for an HTTP error status, and that exception
            // propagates out of Send to the click handler.
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            Stream instream = response.GetResponseStream();
            StreamReader sr = new StreamReader(instream, Encoding.UTF8);
            // The whole reply is read as UTF-8 text; closing the response afterwards also releases
            // the stream the reader used.
            string content = sr.ReadToEnd();
            response.Close();
            return content;
        }
        #endregion
    }
}

/*
 * Lists a patient's unpaid outpatient prescriptions and registers each visit with the insurance
 * service before showing a payment link for it. Page_Load works out wid, openid and the card
 * number, puts them in hidden fields on first load, and then calls GetAllUser with the hidden card
 * value. GetAllUser checks the card and calls a stored procedure for the last three days of bills.
 * For each bill row it sends a 2201 request, whose result is cached in YY_GH2201 by ghxh, and then
 * a 2203A request, both through PostUrl. It then adds an HTML table with a settlement link to
 * InfoList, and any failure ends the request with a redirect to the message page.
 */
namespace SelraDex.Web.IHospital.OnlinePay
{
    using LitJson;
    using SelraDex.BLL;
    using SelraDex.Common;
    using SelraDex.DBUtility;
    using SelraDex.Model;
    using SelraDex.Web.sytaren.jiaofeiguanli.lib;
    using SelraDex.Web.weixin;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// InfoList and BottomMenu are public HTML strings built on the server; the hidden inputs carry
    /// wid, openid and the card number across postbacks.
    /// </summary>
    public class MZCFLIST : WeiXinPage
    {
        public string BottomMenu = "";
        protected HtmlForm form1;
        protected HtmlInputHidden hidcardno;
        protected HtmlInputHidden hidopenid;
        protected HtmlInputHidden hidwid;
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        public string InfoList = "";
        public string openid = "";
        public string strcardno = "";
        public int wid = 0;

        /// <summary>
        /// Checks the card, fetches recent unpaid bills and registers each one with the insurance
        /// service. Each early exit uses Response.Redirect, which ends the request by throwing
        /// ThreadAbortException, so code after a failed check never runs.
        /// </summary>
        protected void GetAllUser(string cardno)
        {
            string mZFLShowURL = "";
            // Single quotes in the card number are doubled so they stay inside the SQL string
            // literal.
            string sql = "select * from SF_BRXXK   where cardno = '" + cardno.Replace("'", "''") + "'";
            DataTable dtPtList = DbHelperSQL.QueryHIS(sql, this.wid, "HIS").Tables[0];
            // Because the redirect ends the request, the Rows[0] reads below are never reached
            // when the card has no row or IsOwnCard rejects it.
            if (dtPtList.Rows.Count == 0 || !IsOwnCard(openid, cardno))
            {
                mZFLShowURL = "../../chengshifuwu/MessageShow.aspx?Msg=未查询到就诊卡信息。";
                base.Response.Redirect(mZFLShowURL);
            }
            // An 8-character card number is replaced with the sfzh value from the patient row, and
            // that replaced value is what the person lookup later matches against certno. If sfzh
            // is empty, the request ends here.
            if (cardno.Length == 8)
            {
                if (!string.IsNullOrEmpty(dtPtList.Rows[0]["sfzh"].ToString()))
                {
                    cardno = dtPtList.Rows[0]["sfzh"].ToString();
                }
                else
                {
                    mZFLShowURL = "../../chengshifuwu/MessageShow.aspx?Msg=医保支付必须使用实名就诊卡。";
                    base.Response.Redirect(mZFLShowURL);
                }
            }


            // All six procedure parameters are 50-character NVarChar values; patid and hzxm come
            // from the patient row, ghxh is "0", and czyh is fixed.
            SqlParameter[] pArr = new SqlParameter[] { new SqlParameter("@patid", SqlDbType.NVarChar, 50), new SqlParameter("@ghxh", SqlDbType.NVarChar, 50), new SqlParameter("@hzxm", SqlDbType.NVarChar, 50), new SqlParameter("@ksrq", SqlDbType.NVarChar, 50), new SqlParameter("@jsrq", SqlDbType.NVarChar, 50), new SqlParameter("@czyh", SqlDbType.NVarChar, 50) };
            pArr[0].Value = dtPtList.Rows[0]["patid"].ToString(); ;
            pArr[1].Value = "0";
            pArr[2].Value = dtPtList.Rows[0]["hzxm"].ToString(); ;
            // The date window runs from three days before today through today, both as yyyyMMdd
            // strings.
            pArr[3].Value = DateTime.Now.AddDays(-3.0).ToString("yyyyMMdd");
            pArr[4].Value = DateTime.Now.ToString("yyyyMMdd");
            pArr[5].Value = "88888";
            // Each returned row is one unpaid bill; the columns read below are lrrq, cardno, ysdm,
            // kfys, ksdm, kfks, ghxh, cfxh and cfje.
            DataTable dt = DbHelperSQL.RunProcedureHIS("usp_web_webtrans_CMZJF001", pArr, "T_DJFCF", 3, "HIS").Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Any failure inside this block other than a redirect is caught below and
                    // turned into a redirect that shows the exception text.
                    try
                    {
                        string strsql, strerr;
                        DataTable dtMZBlzdk;

                        mZFLShowURL = "../../chengshifuwu/MessageShow.aspx?Msg=";

                        //取人员信息
                        strerr = "";
                        // The certificate number depends on mdtrt_cert_type: '01' takes ectoken,
                        // '02' takes certno and '03' takes mdtrt_cert_no. Any other type yields
                        // NULL, which ToString turns into an empty string.
                        strsql = "select top 1 insuplc_admdvs,person.psn_no, inso.insutype,person.mdtrt_cert_type,\r\n                                    case person.mdtrt_cert_type when '01' then person.ectoken when '02' then person.certno when '03' then person.mdtrt_cert_no end mdtrt_cert_no \r\n                                    from YY_GZXYB_PERSONINFO person \r\n                                    left join YY_GZXYB_INSUREINFO inso on inso.psn_no = person.psn_no \r\n                                    where person.certno='" + cardno.Replace("'", "''") + "'";

                        DataTable dtperson = DbHelperSQL.QueryHIS(strsql, this.wid, "HIS").Tables[0];
                        // With no person row the redirect ends the request, so the Rows[0] reads
                        // below cannot fail on an empty table.
                        if (dtperson.Rows.Count == 0)
                        {
                            strsql = "";
                            strerr = "门诊挂号没有查询到人员信息，请使用线下方式支付。";
                            base.Response.Redirect(mZFLShowURL + strerr);
                        }

                        string XAS_CLIENT_SYSCODE = "371399";
                        string psn_no = dtperson.Rows[0]["psn_no"].ToString();
                        string insutype = dtperson.Rows[0]["insutype"].ToString();
                        string mdtrt_cert_type = dtperson.Rows[0]["mdtrt_cert_type"].ToString();
                        string mdtrt_cert_no = dtperson.Rows[0]["mdtrt_cert_no"].ToString();
                        string begntime = dt.Rows[i]["lrrq"].ToString();
                        // Turns lrrq into yyyy-MM-dd followed by a space and whatever comes after
                        // the eighth character. lrrq must be at least 8 characters long, or
                        // Substring throws and the catch below redirects.
                        begntime = begntime.Substring(0, 4) + "-" + begntime.Substring(4, 2) + "-" + begntime.Substring(6, 2) + " " + begntime.Substring(8);
                        string ipt_otp_no = dt.Rows[i]["cardno"].ToString();
                        string atddr_no = dt.Rows[i]["ysdm"].ToString();
                        string dr_name = dt.Rows[i]["kfys"].ToString();
                        string dept_code = dt.Rows[i]["ksdm"].ToString();
                        string dept_name = dt.Rows[i]["kfks"].ToString();
                        string caty = "D99"; ;

                        // Builds the data object for the 2201 request; exp_content carries the
                        // patient name from the card lookup.
                        JObject med_mdtrt_base_info = new JObject();
                        med_mdtrt_base_info.Add("psn_no", psn_no);
                        med_mdtrt_base_info.Add("insutype", insutype);
                        med_mdtrt_base_info.Add("begntime", begntime);
                        med_mdtrt_base_info.Add("mdtrt_cert_type", mdtrt_cert_type);
                        med_mdtrt_base_info.Add("mdtrt_cert_no", mdtrt_cert_no);
                        med_mdtrt_base_info.Add("ipt_otp_no", ipt_otp_no);
                        med_mdtrt_base_info.Add("atddr_no", atddr_no);
                        med_mdtrt_base_info.Add("dr_name", dr_name);
                        med_mdtrt_base_info.Add("dept_code", dept_code);
                        med_mdtrt_base_info.Add("dept_name", dept_name);
                        med_mdtrt_base_info.Add("caty", caty);
                        JObject exp_content = new JObject();
                        exp_content.Add("psn_name", dtPtList.Rows[0]["hzxm"].ToString());
                        med_mdtrt_base_info.Add("exp_content", exp_content);
                        JObject data = new JObject();
                        data.Add("data", med_mdtrt_base_info);
                        // Wraps the data in the envelope that the service expects: the transaction
                        // code in jybh, a fixed insuplc_admdvs and sign_no, and the payload under
                        // inputParams.
                        JObject inputParams = new JObject();
                        inputParams.Add("jybh", "2201");
                        inputParams.Add("insuplc_admdvs", XAS_CLIENT_SYSCODE);
                        inputParams.Add("sign_no", "4748665");
                        inputParams.Add("inputParams", data);



                        //2201保存
                        string ghxh = dt.Rows[i]["ghxh"].ToString();

                        // Queries the local database through Query, not the HIS database. An
                        // existing mdtrt_id for this ghxh is reused, so reloading the page does
                        // not send 2201 again.
                        strsql = "select * from  YY_GH2201 where ghxh='" + ghxh.Replace("'", "''") + "'";
                        DataTable dcmt = DbHelperSQL.Query(strsql).Tables[0];
                        string YBID = "";
                        if (dcmt.Rows.Count > 0)
                        {
                            YBID = dcmt.Rows[0]["mdtrt_id"].ToString();
                        }
                        else
                        {
                            string Sreturn = PostUrl("http://192.168.8.56:8012/LDService.ashx", inputParams.ToString());


                            // PostUrl does not throw; network or HTTP failures come back as text
                            // starting with "error:".
                            if (Sreturn.StartsWith("error:"))
                            {
                                strsql = "";
                                strerr = "门诊挂号返回报错，请使用线下方式支付。" + Sreturn;
                                base.Response.Redirect(mZFLShowURL + strerr);
                            }


                            JObject bacobj = JObject.Parse(Sreturn);
                            // A present but empty err_msg counts as success.
                            if (bacobj.Property("err_msg") != null)
                            {
                                string sErr_msg = bacobj["err_msg"].ToString();
                                if (!string.IsNullOrEmpty(sErr_msg))
                                {
                                    strsql = "";
                                    strerr = sErr_msg + "，门诊挂号出参报错，请使用线下方式支付。";
                                    base.Response.Redirect(mZFLShowURL + strerr);
                                }
                            }

                            // mdtrt_id is read from output.data. Parsing each level's ToString
                            // works whether output holds a nested object or a JSON string.
                            JObject jo = JObject.Parse(bacobj["output"].ToString());
                            JObject js = JObject.Parse(jo["data"].ToString());
                            YBID = js["mdtrt_id"].ToString();

                            Log.Info(this.GetType().ToString(), "mdtrt_id success------------- : " + YBID);

                            // Caches the new mdtrt_id under ghxh for the lookup above.
                            strsql = "INSERT INTO  YY_GH2201  (ghxh,mdtrt_id)      VALUES ('" + ghxh.Replace("'", "''") + "','" + YBID.Replace("'", "''") + "')";
                            DbHelperSQL.ExecuteSql(strsql);
                        }


                        //查询诊断信息
                        strsql = " select case when a.zdlx='0' then'1' else '2' end diag_type, '1' as diag_srt_no,a.zddm diag_code,a.zdmc diag_name,c.ksmc diag_dept, case when isnull(a.lrrq,'')<>'' then left(a.lrrq,4)+'-'+substring(a.lrrq,5,2)+'-'+substring(a.lrrq,7,2)+' '+substring(a.lrrq,9,8) else '' end diag_time, '1' as vali_flag\r\n                                        from  SF_YS_MZBLZDK a(nolock) \r\n                                        inner join GH_GHZDK c(nolock) on a.ghxh=c.xh   and c.xh='" + ghxh.Replace("'", "''") + "'";
                        // Runs against HIS and reshapes lrrq into diag_time the same way as
                        // begntime; diag_type becomes '1' when zdlx is '0' and '2' otherwise.
                        DataTable dt2201Zd = DbHelperSQL.QueryHIS(strsql, this.wid, "HIS").Tables[0];
                        if (dt2201Zd.Rows.Count == 0)
                        {
                            strsql = "";
                            strerr = "没有查询到就诊信息，请使用线下方式支付。";
                            base.Response.Redirect(mZFLShowURL + strerr);
                        }

                        //上传2203A信息
                        JObject jomdtrtinfo = new JObject();
                        jomdtrtinfo.Add("mdtrt_id", YBID);
                        jomdtrtinfo.Add("psn_no", psn_no);


                        //如果这个人是慢病病人
                        strsql = " select * from  YB_GZXYB_CXRYMTBBAXX   where psn_no='" + psn_no.Replace("'", "''") + "'";
                        // Uses a fixed 3 instead of this.wid. A matching psn_no row marks the
                        // person as a chronic-disease patient, which sets med_type "140104"
                        // instead of "11".
                        dtMZBlzdk = DbHelperSQL.QueryHIS(strsql, 3, "HIS").Tables[0];
                        if (dtMZBlzdk.Rows.Count > 0)
                        {
                            jomdtrtinfo.Add("med_type", "140104");
                        }
                        else
                        {
                            jomdtrtinfo.Add("med_type", "11");
                        }
                        jomdtrtinfo.Add("begntime", begntime);

                        //医生的病情描述
                        jomdtrtinfo.Add("main_cond_dscr", "");
                        // These fields are sent as empty strings rather than left out.
                        jomdtrtinfo.Add("dise_codg", "");
                        jomdtrtinfo.Add("dise_name", "");
                        jomdtrtinfo.Add("birctrl_type", "");
                        jomdtrtinfo.Add("birctrl_matn_date", "");
                        jomdtrtinfo.Add("exp_content", "");

                        JArray jadiseinfo = new JArray();
                        JObject joals = new JObject();
                        // Only the first diagnosis row is sent, so diseinfo always holds exactly
                        // one entry.
                        joals.Add("diag_type", dt2201Zd.Rows[0]["diag_type"].ToString());//诊断类型
                        joals.Add("diag_srt_no", dt2201Zd.Rows[0]["diag_srt_no"].ToString());  //诊断排序
                        // For chronic-disease patients, the diagnosis code and name come from
                        // their filing record instead of the visit diagnosis.
                        if (dtMZBlzdk.Rows.Count > 0)
                        {
                            joals.Add("diag_code", dtMZBlzdk.Rows[0]["opsp_dise_code"].ToString());
                            joals.Add("diag_name", dtMZBlzdk.Rows[0]["opsp_dise_name"].ToString());
                        }
                        else
                        {
                            joals.Add("diag_code", dt2201Zd.Rows[0]["diag_code"].ToString());
                            joals.Add("diag_name", dt2201Zd.Rows[0]["diag_name"].ToString());
                        }
                        joals.Add("diag_dept", dt2201Zd.Rows[0]["diag_dept"].ToString());
                        joals.Add("dise_dor_no", atddr_no);  //医师编码
                        joals.Add("dise_dor_name", dr_name);
                        joals.Add("diag_time", dt2201Zd.Rows[0]["diag_time"].ToString());
                        joals.Add("vali_flag", dt2201Zd.Rows[0]["vali_flag"].ToString());

                        jadiseinfo.Add(joals);


                        JObject joinputParams = new JObject();
                        joinputParams.Add("mdtrtinfo", jomdtrtinfo);
                        joinputParams.Add("diseinfo", jadiseinfo);


                        JObject inputParams2203A = new JObject();
                        inputParams2203A.Add("jybh", "2203A");
                        inputParams2203A.Add("insuplc_admdvs", XAS_CLIENT_SYSCODE);
                        inputParams2203A.Add("sign_no", "4748665");
                        inputParams2203A.Add("inputParams", joinputParams);

                        // The 2203A reply is only checked for errors and logged; nothing from it
                        // is stored.
                        string Sreturn2203A = PostUrl("http://192.168.8.56:8012/LDService.ashx", inputParams2203A.ToString());

                        if (Sreturn2203A.StartsWith("error:"))
                        {
                            strsql = "";
                            strerr = "就诊信息上传返回报错，请使用线下方式支付。" + Sreturn2203A;
                            base.Response.Redirect(mZFLShowURL + strerr);
                        }
                        JObject bacobj2203A = JObject.Parse(Sreturn2203A);
                        if (bacobj2203A.Property("err_msg") != null && !string.IsNullOrEmpty(bacobj2203A["err_msg"].ToString()))
                        {
                            strsql = "";
                            strerr = bacobj2203A["err_msg"].ToString() + "，就诊信息上传出参报错，请使用线下方式支付。";
                            base.Response.Redirect(mZFLShowURL + strerr);
                        }
                        Log.Info(this.GetType().ToString(), "outParams2203A success------------- : " + Sreturn2203A);

                    }
                    catch (ThreadAbortException)
                    {
                        // Rethrows so that a Response.Redirect inside the try still ends the
                        // request instead of being caught as an error.
                        throw;
                    }
                    catch (Exception exception)
                    {
                        // The whole exception text goes into the message, and the redirect stops
                        // processing of any remaining rows.
                        Response.Redirect("../../chengshifuwu/MessageShow.aspx?Msg=" + exception);
                    }

                    // The payment link is only built once both requests for this row have
                    // succeeded; it uses the openid from the hidden field and the row's cfxh.
                    string url = "https://ybjxcx.lyybj.linyi.gov.cn/test/mmc/hsa-mms-ui/#/pay-loading?openid=" + hidopenid.Value.ToString() + "&medOrgOrd=" + dt.Rows[i]["cfxh"].ToString() + "&orgCodg=YOUR_ORG_CODE&appId=YOUR_ORG_APP_ID";
                    // Encoded because the whole link becomes the redirectUrl query value of the
                    // authorization address below.
                    url = System.Web.HttpUtility.UrlEncode(url, System.Text.Encoding.UTF8);
                    string mzurl = "https://mitest.wecity.qq.com/openAuth/info?authType=2&isDepart=2&appid=YOUR_WX_APPID&cityCode=371300&channel=YOUR_CHANNEL&orgChnlCrtfCodg=YOUR_ORG_CHANNEL_CERT_CODE&orgCodg=YOUR_ORG_CODE&bizType=04107&orgAppId=YOUR_ORG_APP_ID&redirectUrl=" + url;
                    // One table per bill: department heading, doctor, raw lrrq, and cfje with 元
                    // appended, followed by the settlement link.
                    this.InfoList = this.InfoList + "<table class=\"ui-table ui-border-tb\"><thead><tr><th colspan=\"2\"><h2 class=\"title ui-border-b\">" + dt.Rows[i]["kfks"].ToString() + " </h2></th> </tr></thead>";
                    this.InfoList += "<tbody><tr><th>就诊医生</th><th>" + dt.Rows[i]["kfys"].ToString() + "</th></tr><tr><td>开单时间</td><td>" + dt.Rows[i]["lrrq"].ToString() + "</td></tr><tr><td>费用总金额</td><td>" + dt.Rows[i]["cfje"].ToString() + "元</td> </tr><tr> <td colspan=\"2\" align=\"center\" ><a   href=\"" + mzurl + "\"><font color=\"red\">去结算 </font></a></td></tr></tbody></table>";
                }
            }
            else
            {
                // Shown only when the procedure returns no rows for the three-day window.
                this.InfoList = this.InfoList + "<table class=\"ui-table ui-border-tb\"><thead><tr><th colspan=\"2\"><h2 class=\"title ui-border-b\">示例医院 </h2></th> </tr></thead><tbody><tr><th colspan=\"2\">未查询到待交费处方</th></tr></tbody></table>";
            }
        }




        /// <summary>
        /// 上传数据
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string PostUrl(string url, string postData)
        {
            string retString = "";
            // Sends postData as a UTF-8 JSON POST and returns the response body read as UTF-8. Any
            // exception is returned as text instead of being thrown, so callers must check for the
            // "error:" prefix.
            try
            {

                // 设置参数
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                request.Method = "POST";
                // The timeout is in milliseconds: 300000 ms is five minutes.
                request.Timeout = 300000;
                request.ContentType = "application/json";

                byte[] postData_byte = System.Text.Encoding.UTF8.GetBytes(postData);
                // ContentLength must be the byte count rather than the character count, because
                // each Chinese character takes 3 bytes in UTF-8.
                request.ContentLength = postData_byte.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(postData_byte, 0, postData_byte.Length);
                    stream.Close();
                }

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                Stream myResponseStream = response.GetResponseStream();

                using (StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8))
                {
                    retString = myStreamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                // The prefix is what callers test with StartsWith("error:").
                retString = "error:" + ex;
            }
            return retString;
        }



        /// <summary>
        /// Resolves the caller's identity, fills the hidden fields and menu on first load, and then
        /// loads the bills on every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //用于微信端访问的用户权限验证  不在微信端访问的，请屏蔽
            base.OnlyWeiXinLook();



            this.wid = MyCommFun.RequestInt("wid");
            this.openid = MyCommFun.QueryString("openid");

            this.strcardno = MyCommFun.QueryString("cardno");

            SelraDex.Model.wx_userweixin weixinmode = this.bll.GetModel(this.wid);

            // Without an openid in the query string, it is fetched using the AppId and AppSecret
            // of the wid's account; if that throws, the browser is sent to the authorization page
            // instead.
            if ((this.openid == "") || (this.openid == null))
            {
                try
                {
                    this.openid = MyCommFun.GetOpenId(weixinmode.AppId, weixinmode.AppSecret);
                }
                catch
                {
                    base.Response.Redirect("https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_WX_APPID&redirect_uri=http://hospital-portal.example/sytaren/chaxun/SelJCBG.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect");
                }
            }
            // An empty openid at this point writes an alert and ends the response, so GetAllUser
            // is not called.
            if (this.openid == "")
            {
                base.Response.Write("<script>alert('参数错误');</script>");
                base.Response.End();
            }
            else
            {
                // The hidden fields are set only on first load; on postback they keep their posted
                // values, which GetAllUser then reads.
                if (!base.IsPostBack)
                {
                    this.hidwid.Value = this.wid.ToString();
                    this.hidopenid.Value = this.openid;
                    this.hidcardno.Value = this.strcardno.ToString();



                    // openid is escaped with EscapeDataString because it is placed in query
                    // strings inside the menu links.
                    this.BottomMenu = this.BottomMenu + "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + Uri.EscapeDataString(this.openid) + "&wid=" + this.wid + "'\">免费咨询</span></li>";
                    this.BottomMenu = this.BottomMenu + "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + this.wid + "\">立即通话</a></li>";
                    this.BottomMenu = this.BottomMenu + "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + this.wid + "&openid=" + Uri.EscapeDataString(this.openid) + "\">手机预约</a></li>";
                    this.BottomMenu = this.BottomMenu + "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }

                // Runs on both first load and postback, and takes the card number from the hidden
                // field rather than the query string.
                this.GetAllUser(hidcardno.Value.ToString());


            }
        }
    }
}

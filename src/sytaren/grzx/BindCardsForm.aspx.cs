/*
 * Lets a subscribed WeChat user add, edit or unbind a hospital card on their account. Page_Load
 * reads wid, openid and an optional card id from the query string, copies them into hidden fields
 * on first load and builds the bottom menu. btnPost_OnClick finds the main user through GetAllUser
 * and checks the entry against hospital records for card and inpatient-number types. It then
 * updates the card, revives a soft-deleted one or adds a new one, and after a revive or add posts
 * a template message through Send and PostUrl. btnDel_OnClick soft-deletes one of that user's
 * cards.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.WeiXinComm;
using System.IO;
using System.Text;
using System.Net;
using System.IO;

namespace SelraDex.Web.sytaren.grzx
{
    public partial class BindCardsForm : SelraDex.Web.weixin.WeiXinPage
    {

        #region 变量定义

        public string openid = "";
        public int wid = 0;
        public String id = "";
        public string txtCardno = "";
        public string keshiid = "";  // 选择类型
        public string guanxiid = "";  // 选择关系
        public string txtName = "";
        public string txtSFZ = "";
        public string txtTel = "";
        public string txtTelAddr = "";
        /// <summary>
        /// Filled field by field in btnPost_OnClick and then handed to blluserdetail.Update or Add;
        /// the page object, and so this record, is new for each request.
        /// </summary>
        Model.YY_UserDetail userdetail = new Model.YY_UserDetail();
        BLL.YY_UserDetail blluserdetail = new BLL.YY_UserDetail();
        BLL.YY_UserMain bllYYMain = new BLL.YY_UserMain();
        public string BottomMenu = "";

        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            // Page_Load runs before the button handlers on a postback, so these fields are read
            // from the query string again on every request, and the handlers rely on them.
            wid = MyCommFun.RequestInt("wid");// weixinid;
            openid = MyCommFun.QueryString("openid");
            id = MyCommFun.QueryString("id");

            if (!IsPostBack)
            {
                // Set only on first load; the hidden fields then come back with each posted form
                // and supply openid and wid to the redirect URLs in the handlers.
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidid.Value = id;
            }
            if (!IsPostBack)
            {
                // Values are URL-encoded, then JavaScript-string encoded because they sit inside a
                // quoted location.href in an onclick handler; the plain links below are only
                // URL-encoded.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(hidopenid.Value.ToString())) + "&wid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(hidwid.Value.ToString())) + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + HttpUtility.UrlEncode(hidwid.Value.ToString()) + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid)+"\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            #region 获取变量信息

            // These locals shadow the same-named public fields, which stay empty; the handler
            // works only with the posted values.
            string keshiid = Request.Form["keshiid"];    // 选择类型
            string guanxiid = Request.Form["guanxiid"];  // 选择关系
            string txtCardno = Request.Form["txtCardno"];  // 卡片编号
            string txtName = Request.Form["txtName"];  // 姓名
            string txtSFZ = Request.Form["txtSFZ"];    // 身份证
            string txtTel = Request.Form["txtTel"];   // 联系电话
            string txtTelAddr = Request.Form["txtTelAddr"]; // 联系地址

            #endregion
            // Only a subscribed main user with this openid may bind; without such a row the last
            // branch sends the user to Register.aspx.
            DataTable dtMainUser = GetAllUser(openid);
            if (dtMainUser.Rows.Count > 0)
            {
                // The first row's id becomes mainid, the owner key used on the saved record and in
                // the ownership and duplicate checks below.
                userdetail.mainid = Convert.ToInt32(dtMainUser.Rows[0]["id"].ToString());
                userdetail.relation = guanxiid;  // 数据字典
                userdetail.cardtype = keshiid;
                if (string.IsNullOrEmpty(txtCardno))
                {
                    string url = "../../chengshifuwu/WarningShow.aspx?Msg=卡片编号不能为空！"; ;
                    // Response.Redirect(string) ends the request, so an empty card number stops
                    // the handler here; the same holds for every redirect below, which is why
                    // failed checks need no else branch.
                    Response.Redirect(url);
                }
                else
                {
                    userdetail.cardno = txtCardno;
                }
                userdetail.cardname = txtName;
                userdetail.sfzno = txtSFZ;
                userdetail.lxdh = txtTel;
                userdetail.lxdz = txtTelAddr;
                userdetail.isdel = "0";
                // For these two card types the number must exist in SF_BRXXK and the name must
                // match; then the stored phone is compared if there is one, otherwise the stored
                // ID number, and binding is refused if neither is stored.
                if (keshiid == "就诊卡" || keshiid == "社保卡")
                {
                    string mess = "select * from SF_BRXXK where cardno='" + (txtCardno ?? "").Replace("'", "''") + "'";
                    // The query is passed with wid and "HIS" to DbHelperSQL.QueryHIS; only the
                    // first returned row is compared.
                    DataTable dtmess = DbHelperSQL.QueryHIS(mess, wid, "HIS").Tables[0];
                    if (dtmess.Rows.Count > 0)
                    {
                        // Both sides are trimmed, so a stored "ABC " matches a typed " ABC".
                        if (dtmess.Rows[0]["hzxm"].ToString().Trim() != txtName.Trim())
                        {
                            string url = "../../chengshifuwu/WarningShow.aspx?Msg=卡片绑定姓名与填写姓名不符！"; ;
                            Response.Redirect(url);
                        }
                        if (dtmess.Rows[0]["lxdh"].ToString().Trim() == "")
                        {
                            if (dtmess.Rows[0]["sfzh"].ToString().Trim() == "")
                            {
                                string url = "../../chengshifuwu/WarningShow.aspx?Msg=身份证号码和手机号码都未预留，无法绑定！"; ;
                                Response.Redirect(url);
                            }
                            else
                            {
                                if (dtmess.Rows[0]["sfzh"].ToString().Trim() != txtSFZ.Trim())
                                {
                                    string url = "../../chengshifuwu/WarningShow.aspx?Msg=卡片绑定身份证号码与填写身份证号码不符！"; ;
                                    Response.Redirect(url);
                                }
                            }
                        }
                        else
                        {
                            if (dtmess.Rows[0]["lxdh"].ToString().Trim() != txtTel.Trim())
                            {
                                string url = "../../chengshifuwu/WarningShow.aspx?Msg=卡片绑定手机号码与填写手机号码不符！"; ;
                                Response.Redirect(url);
                            }
                        }

                    }
                    else
                    {
                        string url = "../../chengshifuwu/WarningShow.aspx?Msg=不存在卡片信息,请先到门诊大厅建卡!"; ;
                        Response.Redirect(url);
                    }
                }
                // Inpatient numbers are looked up in ZY_BRXXK by blh with the opposite priority:
                // after the name, the ID number is compared if stored, otherwise the phone, and
                // binding is refused when neither is stored.
                if (keshiid == "住院号")
                {
                    string mess = "select * from ZY_BRXXK where blh='" + (txtCardno ?? "").Replace("'", "''") + "'";
                    DataTable dtmess = DbHelperSQL.QueryHIS(mess, wid, "HIS").Tables[0];
                    if (dtmess.Rows.Count > 0)
                    {
                        if (dtmess.Rows[0]["hzxm"].ToString().Trim() != txtName.Trim())
                        {
                            string url = "../../chengshifuwu/WarningShow.aspx?Msg=住院号绑定姓名与填写姓名不符!";
                            Response.Redirect(url);
                        }
                        if (dtmess.Rows[0]["sfzh"].ToString().Trim() == "")
                        {
                            if (dtmess.Rows[0]["lxdh"].ToString().Trim() == "")
                            {
                                string url = "../../chengshifuwu/WarningShow.aspx?Msg=住院号未绑定身份证号码,请先到门诊大厅绑定身份证号码!";
                                Response.Redirect(url);
                            }
                            else
                            {
                                if (dtmess.Rows[0]["lxdh"].ToString().Trim() != txtTel.Trim())
                                {
                                    string url = "../../chengshifuwu/WarningShow.aspx?Msg=住院号绑定的手机号码与填写的不符!";
                                    Response.Redirect(url);
                                }
                            }
                        }
                        else
                        {
                            if (dtmess.Rows[0]["sfzh"].ToString().Trim() != txtSFZ.Trim())
                            {
                                string url = "../../chengshifuwu/WarningShow.aspx?Msg=住院号绑定身份证号与填写身份证号不符!";
                                Response.Redirect(url);
                            }
                        }

                    }
                    else
                    {
                        string url = "../../chengshifuwu/WarningShow.aspx?Msg=不存在住院号信息,请核实!";
                        Response.Redirect(url);
                    }



                }
                // Type and relation must both be chosen; otherwise the script steps two pages back
                // and Response.End stops the handler before anything is saved.
                if (string.IsNullOrEmpty(userdetail.cardtype))
                {

                    Response.Write("<script language=javascript>history.go(-2);</script>");
                    Response.End();
                }
                if (string.IsNullOrEmpty(userdetail.relation))
                {

                    Response.Write("<script language=javascript>history.go(-2);</script>");
                    Response.End();
                }

                // A card id in the query string means editing an existing record, which keeps that
                // id.
                if (!string.IsNullOrEmpty(id))
                {
                    userdetail.id = Convert.ToInt32(id);
                    DataTable dtCard = GetCardDetail(id);
                    // A missing card, or one with a different mainid, sends the user back to the
                    // form without the id instead of updating another user's card.
                    if (dtCard.Rows.Count == 0 || Convert.ToInt32(dtCard.Rows[0]["mainid"].ToString()) != userdetail.mainid)
                    {
                        Response.Redirect("BindCardsForm.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString());
                    }
                    if (blluserdetail.Update(userdetail))
                    {
                        Response.Redirect("BindCards.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString());

                    }
                    else
                    {
                        Response.Redirect("BindCardsForm.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString());
                    }


                }
                else
                {
                    // For a new card, an active record (isdel '0') with the same number for the
                    // same main user blocks the add; the check is per user, so different users can
                    // bind the same number.
                    if (blluserdetail.GetList("cardno='" + (userdetail.cardno ?? "").Replace("'", "''") + "' and mainid=" + userdetail.mainid + " and isdel='0'").Tables[0].Rows.Count > 0)
                    {
                        string url = "../../chengshifuwu/MessageShow.aspx?Msg=卡片编号已经存在!";
                        Response.Redirect(url);
                    }
                    else
                    {

                        // A soft-deleted record (isdel '1') with this number is reused: its id is
                        // taken and it is updated back to active rather than inserting a second
                        // row.
                        DataTable dtic = blluserdetail.GetList("cardno='" + (userdetail.cardno ?? "").Replace("'", "''") + "' and mainid=" + userdetail.mainid + " and isdel='1'").Tables[0];
                        if (dtic.Rows.Count > 0)
                        {
                            userdetail.isdel = "0";
                            userdetail.id = Convert.ToInt32(dtic.Rows[0]["id"].ToString());
                            if (blluserdetail.Update(userdetail))
                            {
                                WeiXinCRMComm cmm = new WeiXinCRMComm();
                                string error;
                                // The JSON body is built by hand; card number and name pass
                                // through JavaScriptStringEncode so quotes or backslashes in them
                                // keep the JSON valid.
                                string access_token = cmm.getAccessToken(wid, out error);
                                StringBuilder data = new StringBuilder();
                                data.Append("{\"touser\":\"" + openid + "\",");
                                data.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                                data.Append("\"url\":\"http://hospital.example/sytaren/grzx/BindCards.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString() + "\",");
                                data.Append("\"topcolor\":\"#FF0000\",");
                                data.Append("\"data\":{");
                                data.Append("\"first\":{\"value\":\"您好，您的信息绑定成功\",\"color\":\"#173177\"},");
                                data.Append("\"keyword1\":{\"value\":\"" + HttpUtility.JavaScriptStringEncode(txtCardno) + "\",\"color\":\"#173177\"},");
                                data.Append("\"keyword2\":{\"value\":\"" + HttpUtility.JavaScriptStringEncode(txtName) + "\",\"color\":\"#173177\"},");
                                data.Append("\"remark\":{\"value\":\"温馨提醒：绑定信息有助于完善您的健康档案\\n 在线预约、在线缴费、报告查询、消费提醒、报告提醒\",\"color\":\"#173177\"}}}");
                                string jsonData = data.ToString();
                                // The template message is posted only after the update succeeded,
                                // and before the redirect to the success page.
                                string result = Send(access_token, jsonData);
                                string messageUrl = "../../chengshifuwu/MessageShow.aspx?Msg=绑定信息成功!";
                                Response.Redirect(messageUrl);

                            }
                            else
                            {
                                Response.Redirect("BindCardsForm.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString());
                            }
                        }
                        else
                        {
                            // Add returns a number; above zero counts as success and triggers the
                            // same notification as the revive branch.
                            if (blluserdetail.Add(userdetail) > 0)
                            {

                                WeiXinCRMComm cmm = new WeiXinCRMComm();
                                string error;
                                string access_token = cmm.getAccessToken(wid, out error);
                                StringBuilder data = new StringBuilder();
                                data.Append("{\"touser\":\"" + openid + "\",");
                                data.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                                data.Append("\"url\":\"http://hospital.example/sytaren/grzx/BindCards.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString() + "\",");
                                data.Append("\"topcolor\":\"#FF0000\",");
                                data.Append("\"data\":{");
                                data.Append("\"first\":{\"value\":\"您好，您的信息绑定成功\",\"color\":\"#173177\"},");
                                data.Append("\"keyword1\":{\"value\":\"" + HttpUtility.JavaScriptStringEncode(txtCardno) + "\",\"color\":\"#173177\"},");
                                data.Append("\"keyword2\":{\"value\":\"" + HttpUtility.JavaScriptStringEncode(txtName) + "\",\"color\":\"#173177\"},");
                                data.Append("\"remark\":{\"value\":\"温馨提醒：绑定信息有助于完善您的健康档案\\n 在线预约、在线缴费、报告查询、消费提醒、报告提醒\",\"color\":\"#173177\"}}}");
                                string jsonData = data.ToString();
                                string result = Send(access_token, jsonData);
                                string messageUrl = "../../chengshifuwu/MessageShow.aspx?Msg=绑定信息成功!";
                               
                                Response.Redirect(messageUrl);
                            }
                            else
                            {
                                Response.Redirect("BindCardsForm.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString());
                            }

                        }
                    }
                    
                }
            }
            else
            {
                // No subscribed main user for this openid, so the user is sent to register with
                // openid and wid from the hidden fields.
                Response.Redirect("Register.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString());
            }
        }
        /// <summary>
        /// 获取会员详细信息
        /// </summary>
        /// <param name="opid"></param>
        /// <returns></returns>
        protected DataTable GetAllUser(string opid)
        {
            // Returns only rows with isguanzhu='1'; single quotes in the openid are doubled so it
            // stays one SQL literal, and null becomes an empty string.
            string sql = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\nFROM         YY_UserMain where isguanzhu='1'  and openid='" + (opid ?? "").Replace("'", "''") + "'";
            DataTable dt = DbHelperSQL.Query(sql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 获取卡片信息
        /// </summary>
        /// <returns></returns>
        protected DataTable GetCardDetail(string id)
        {
            // Quotes in id are doubled the same way; btnPost_OnClick uses the row only to check
            // its mainid.
            string sql = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel\r\nFROM       YY_UserDetail WHERE id='"+(id ?? "").Replace("'", "''")+"'";
            DataTable dt = DbHelperSQL.Query(sql).Tables[0];
            return dt;
        }


        protected void btnDel_OnClick(object sender, EventArgs e)
        {
            DataTable dtMainUser = GetAllUser(openid);
            // Without a card id or a matching main user nothing is changed and no redirect
            // happens, so the page renders again.
            if (!string.IsNullOrEmpty(id) && dtMainUser.Rows.Count > 0)
            {
                // Unbinding sets isdel to '1', so a later add of the same number revives the row;
                // the mainid condition limits the update to this user's cards, and Convert.ToInt32
                // throws FormatException for a non-numeric id.
                string sql = "UPDATE YY_UserDetail SET isdel='1' WHERE id=" + Convert.ToInt32(id) + " AND mainid=" + Convert.ToInt32(dtMainUser.Rows[0]["id"].ToString());
                if (DbHelperSQL.ExecuteSql(sql) > 0)
                {
                    string messageUrl = "../../chengshifuwu/MessageShow.aspx?Msg=解除绑定信息成功!";
                   
                    Response.Redirect(messageUrl);
                }
                else
                {
                    Response.Redirect("BindCardsForm.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString());
                }
            }
        }


        #region 发送通知
        public static string Send(string access_token, string postData)
        {
            // The access token goes into the query string of the template-send endpoint; the JSON
            // body is passed on unchanged.
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }

        /// <summary>
        /// Posts postData to url with a new cookie container and redirects followed, and returns
        /// the response body read as UTF-8.
        /// </summary>
        public static string PostUrl(string url, string postData)
        {
            byte[] data = Encoding.UTF8.GetBytes(postData);
            HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;
            CookieContainer cc = new CookieContainer();
            webRequest.CookieContainer = cc;
            webRequest.AllowAutoRedirect = true;
            webRequest.Method = "POST";
            webRequest.ContentType = "application/x-www-form-urlencoded";
            // ContentLength is a byte count: a body of two Chinese characters alone is 6 bytes in
            // UTF-8, not 2.
            webRequest.ContentLength = data.Length;
            Stream newStream = webRequest.GetRequestStream();
            newStream.Write(data, 0, data.Length);
            // The request stream is closed before GetResponse so the whole body has been written.
            newStream.Close();
            // GetResponse throws WebException on an HTTP error status, so such failures leave this
            // method as exceptions rather than returned text.
            HttpWebResponse response = webRequest.GetResponse() as HttpWebResponse;

            Stream receiveStream = response.GetResponseStream();
            StreamReader streamReader = new StreamReader(receiveStream, Encoding.UTF8);
            string s = streamReader.ReadToEnd();
            response.Close();
            return s;
        }
        #endregion


    }
}

/*
 * Lets an administrator compose a news-style WeChat article and push it to followers whose openids
 * are given in the query string. Page_Load can sign the administrator in from name and pwd query
 * values, decoding pwd with DESEncrypt.Decode. It stores the manager model in session, writes
 * cookies and then calls ShowUser, which splits the openid list into ArrayOpenid and shows the
 * matching real names. On send, SaveAndSend inserts the article into wx_news, points its URL at
 * newurl.aspx with its id, reads it back and calls Send once per openid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.BLL;
using SelraDex.WeiXinComm;
using SelraDex.Common;
using LitJson;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.Templates;

namespace SelraDex.Web.admin.news
{
    public class NewsSend : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected HiddenField hidartid;
        protected HtmlTextArea txtUser;
        protected HtmlTextArea txtTitle;
        protected TextBox txtImgUrl;
        protected HtmlTextArea txtContent;
        protected HtmlTextArea txtMainContent;
        protected Button btnSend;
        protected Button btnClear;

        wx_ucard_users ucardbll = new wx_ucard_users();
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        /// <summary>
        /// Recipient openids split from the query string by ShowUser. SaveAndSend loops over this
        /// array, so it is only filled when Page_Load reaches ShowUser in the same request.
        /// </summary>
        protected string[] ArrayOpenid;

        protected void Page_Load(object sender, EventArgs e)
        {
            string admin_name = Request.QueryString["name"] ?? string.Empty;
            string admin_pwd = Request.QueryString["pwd"] ?? string.Empty;
            admin_pwd = DESEncrypt.Decode(admin_pwd);
            // The sign-in block runs when either the name or the decoded password is non-empty.
            if (!string.IsNullOrEmpty(admin_name) || !string.IsNullOrEmpty(admin_pwd))
            {
                string user_name = admin_name;
                string pwd = admin_pwd;
                //检查admin session;
                if (Session["AdminLoginSun"] == null)
                {
                    Session["AdminLoginSun"] = 1;//第一次登陆
                }
                else
                {
                    Session["AdminLoginSun"] = Convert.ToInt32(Session["AdminLoginSun"]) + 1;
                }
                SelraDex.BLL.manager bll = new SelraDex.BLL.manager();
                SelraDex.Model.manager model = bll.GetModel(user_name, pwd, true);
                if (model == null)
                {
                    // Response.Redirect ends the response, so a failed manager lookup does not
                    // reach the session assignment below.
                    Response.Redirect(ResolveUrl("~/admin/login.aspx"));
                }

                Session[UI.ManagePage.SessionAdmin] = model;
                // Session.Timeout is in minutes, so the session lasts 45 idle minutes.
                Session.Timeout = 45;

                //检查是否开启登陆记录
                SelraDex.Model.siteconfig sysModel = new SelraDex.BLL.siteconfig().loadConfig();
                // A login entry is written only when the site configuration's logstatus is
                // positive.
                if (sysModel.logstatus > 0)
                {
                    SelraDex.BLL.manager_log logBll = new SelraDex.BLL.manager_log();
                    logBll.Add(model.id, model.user_name, SelraDex.Common.MXEnums.ActionEnum.Login.ToString(), "用户登录");
                }

                SelraDex.Common.Utils.WriteCookie("DTRememberName", model.user_name, 14400);
                SelraDex.Common.Utils.WriteCookie("AdminName", "SelraDex", model.user_name);
                SelraDex.Common.Utils.WriteCookie("AdminPwd", "SelraDex", model.password);

                // ShowUser is reached only on requests that carry name or pwd, so the recipient
                // list and ArrayOpenid are loaded only then.
                ShowUser();
            }
            // Any request, including a postback, that has no manager in session goes to the login
            // page, with the raw URL passed as returnurl.
            if (Session[UI.ManagePage.SessionAdmin] == null)
            {
                Response.Redirect(ResolveUrl("~/admin/login.aspx") + "?returnurl=" + HttpUtility.UrlEncode(Request.RawUrl));
            }
        }

        protected void btnSend_Click(object sender, EventArgs e)
        {
            SaveAndSend();
        }
        public void ShowUser()
        {
            string openIds = "", strname = "";
            string openid = Request.QueryString["openid"] ?? string.Empty;
            if (openid != "")
            {
                ArrayOpenid = openid.Split(',');
                for (int i = 0; i < ArrayOpenid.Length; i++)
                {
                    // Each openid becomes an extra OR clause with its single quotes doubled, and
                    // the fixed openid='no' seed gives the first clause something to attach to.
                    // For openid=a,b the filter is openid='no'or openid='a'or openid='b'.
                    openIds = openIds + "or openid='" + ArrayOpenid[i].Replace("'", "''") + "'";
                }
                DataTable dt = ucardbll.GetList("openid='no'" + openIds).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Names are joined with a trailing comma, so two matches give "A,B,". With
                        // no matches the text box is set to an empty string.
                        strname = strname + dt.Rows[i]["realName"].ToString() + ",";
                    }
                }
                txtUser.Value = strname;
            }
        }

        #region 微信图文信息
        //微信接口部分
        public string Send(string openid, string newStr)
        {
            int wid = MyCommFun.RequestInt("wid");
            // The payload is a WeChat news custom message. newStr must already hold one or more
            // JSON article objects, and the openid is inserted as given.
            string data = "{\"touser\":\"" + openid + "\",\"msgtype\":\"news\",\"news\":{\"articles\": [" + newStr + "]}}";

            WeiXinCRMComm WeiXinPort = new WeiXinCRMComm();

            string errorCode = "";

            string accessToken = WeiXinPort.getAccessToken(wid, out errorCode);

            // The reply from SendMsg is returned unchanged, and SaveAndSend treats any non-empty
            // reply as success.
            string result = MyCommFun.SendMsg(accessToken, data);

            return result;
        }

        protected void JscriptMsg(string msgtitle, string url, string msgcss)
        {
            // Calls the parent frame's jsprint function with the three strings. The block is
            // registered under the fixed key JsPrint, and ClientScriptManager keeps only the first
            // block registered with a given type and key, so only the first message in a request
            // is emitted.
            string strScript = "parent.jsprint(\"" + msgtitle + "\", \"" + url + "\", \"" + msgcss + "\");";
            ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "JsPrint", strScript, true);
        }
        //保存数据部分
        public void SaveAndSend()
        {
            // Inserts the article with an empty URL and doubles single quotes in every text value.
            // The URL is filled in by the update below once the row id is known.
            int result = DbHelperSQL.ExecuteSql("insert into wx_news(userNames,title,info,contents,picurl,URL,createdate) values('"
                + txtUser.Value.Trim().Replace("'", "''") + "','" + txtTitle.Value.Trim().Replace("'", "''") + "','" + txtContent.Value.Trim().Replace("'", "''") + "','"
                + txtMainContent.Value.Trim().Replace("'", "''") + "','" + txtImgUrl.Text.Replace("'", "''") + "','"
                + "','" + SelraDex.Common.Utils.StrToDateTime(DateTime.Now.ToString())
                + "')");
            if (result > 0)
            {
                // The new row id is taken as GetMaxID("id", "wx_news") minus one, and that same id
                // is used for the update and the read-back.
                string strId = (DbHelperSQL.GetMaxID("id", "wx_news") - 1).ToString();
                if (DbHelperSQL.ExecuteSql("update wx_news set URL='/admin/news/newurl.aspx?id=" + strId + "' where id=" + strId) > 0)
                {
                    DataTable dt = DbHelperSQL.Query("select * from wx_news where id=" + strId).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        // Builds one article object. Title and info are JavaScript-string-encoded,
                        // while url and picurl are the site root from getWebSite prefixed to the
                        // stored paths, for example /admin/news/newurl.aspx?id=12.
                        string str = "{\"title\":\"" + HttpUtility.JavaScriptStringEncode(dt.Rows[0]["title"].ToString()) + "\",\"description\":\"" + HttpUtility.JavaScriptStringEncode(dt.Rows[0]["info"].ToString()) + "\",\"url\":\"" + SelraDex.Common.MyCommFun.getWebSite() + dt.Rows[0]["url"].ToString() + "\",\"picurl\":\"" + SelraDex.Common.MyCommFun.getWebSite() + dt.Rows[0]["picurl"].ToString() + "\",\"picurl\":\"" + SelraDex.Common.MyCommFun.getWebSite() + dt.Rows[0]["picurl"].ToString() + "\"}";
                        // The same article is sent to each recipient in turn, and the form fields
                        // are cleared after any send that gets a non-empty reply.
                        for (int i = 0; i < ArrayOpenid.Length; i++)
                        {
                            if (Send(ArrayOpenid[i], str) != "")
                            {
                                this.JscriptMsg("发送成功！", "", "Success");
                                txtTitle.Value = "";
                                txtMainContent.Value = "";
                                txtContent.Value = "";
                                txtImgUrl.Text = "";
                            }
                            else
                            {
                                this.JscriptMsg("发送失败！", "", "Error");
                            }
                        }
                    }
                }
            }
        }
        #endregion

        protected void btnClear_Click(object sender, EventArgs e)
        {
            // Clears the article inputs but leaves the recipient names in txtUser.
            txtTitle.Value = "";
            txtMainContent.Value = "";
            txtContent.Value = "";
            txtImgUrl.Text = "";
        }
    }
}

/*
 * Lets an administrator answer one stored WeChat question and push the answer to the person who
 * asked it. Page_Load reads the question row chosen by the id query value and fills the two text
 * areas, showing an earlier reply only when isreply holds the same marker that btnSubmit_Click
 * writes. btnSubmit_Click saves the reply, reads the row again for the openid and question text,
 * and builds one news-article JSON object. Send wraps that object in a customer-service message
 * and posts it with an access token for the current account.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.DBUtility;
using System.Web.Security;
using LitJson;
using SelraDex.Web.UI;
using SelraDex.WeiXinComm;

namespace SelraDex.Web.admin.questionreply
{
    public partial class replyedit : SelraDex.Web.UI.ManagePage
    {
        /// <summary>
        /// Holds the most recent query result; both Page_Load and btnSubmit_Click reload it instead
        /// of keeping it across postbacks.
        /// </summary>
        protected DataTable dt;

        protected int id = 0;

        protected string newStr = "";

        protected string title = "";
        protected string info = "";
        protected string contents = "";
        protected string pic = "";
        protected string replyurl = "";
        protected string question = "";


        protected string openid = "";
        protected int wid = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // id and wid are read on every request, including postbacks, so the submit handler can
            // update by id and redirect back with wid.
            id = MyCommFun.RequestInt("id");
            wid = MyCommFun.RequestInt("wid");
            if (!Page.IsPostBack)
            {
                dt = DbHelperSQL.Query("select * from wx_Question where id=" + id + "").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    txtquestion.Value = dt.Rows[0]["question"].ToString();
                    // "已回复" is the same literal that btnSubmit_Click stores, so a question with no
                    // reply opens with an empty reply box.
                    if (dt.Rows[0]["isreply"].ToString() == "已回复")
                    {
                        txtContent.Value = dt.Rows[0]["replycontent"].ToString();
                    }
                }
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Doubling single quotes keeps the text inside the SQL string literal, so it's is
            // written as 'it''s'; a null value becomes an empty reply.
            string replyContent = txtContent.Value == null ? "" : txtContent.Value.Replace("'", "''");
            int reply = DbHelperSQL.ExecuteSql("UPDATE [dbo].[wx_Question] SET [replycontent] ='" + replyContent + "',[replydate] ='" + SelraDex.Common.Utils.StrToDateTime(DateTime.Now.ToString()) + "',[isreply] ='已回复'  WHERE id=" + id + "");
            // The row is read again and the message is pushed only when ExecuteSql returns a
            // positive value; otherwise the click shows nothing.
            if (reply > 0)
            {
                //查出openid
                dt = DbHelperSQL.Query("select * from wx_Question where id=" + id + "").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    openid = dt.Rows[0]["openid"].ToString();

                    title = "有问必答";
                    info = dt.Rows[0]["replycontent"].ToString();//回复内容
                    question = dt.Rows[0]["question"].ToString();//提问
                    replyurl = MyCommFun.getWebSite() + "/admin/questionreply/url.aspx?id=" + id + ""; //问题详情链接

                    pic = "/weixin/ucard/images/question.jpg";
                    // Only the question text is escaped for JSON. Backslashes are doubled first so
                    // the backslashes added for quotes, CR, LF and tab are not doubled again; for
                    // example a"b becomes a\"b.
                    newStr = "{\"title\":\"" + title + "\",\"description\":\"" + question.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t") + "\",\"url\":\"" + replyurl + "\",\"picurl\":\"" + MyCommFun.getWebSite() + pic + "\",\"picurl\":\"" + MyCommFun.getWebSite() + pic + "\"}";

                    // Any non-empty string from Send counts as delivered and leads to the list
                    // page; an empty string shows the failure message and keeps the page open.
                    if (Send(openid, newStr) != "")
                    {
                        JscriptMsg("回复成功！", "", "Success");
                        Response.Redirect("questionreply.aspx?wid=" + wid);
                    }
                    else
                    {
                        JscriptMsg("回复失败！", "", "Error");
                    }
                }
            }
        }


        /// <summary>
        /// 回复问题，执行客服消息的发送接口，向用户对应的微信号推送该条微信图文消息
        /// </summary>
        /// <param name="openid">用户唯一的openid</param>
        /// <returns></returns>
        public string Send(string openid, string newStr)
        {
            // The account returned by GetWeiXinCode supplies the id used to obtain the access
            // token.
            SelraDex.Model.wx_userweixin user = GetWeiXinCode();
            // newStr is inserted as the only element of the articles array, so it must already be
            // one complete JSON object.
            string str = "{\"touser\":\"" + openid + "\",\"msgtype\":\"news\",\"news\":{\"articles\": [" + newStr + "]}}";

            WeiXinCRMComm weixin = new WeiXinCRMComm();
            string ReMsg = "";
            //获取AccessToken  
            string WeiXinToken = weixin.getAccessToken(user.id, out ReMsg);

            // The value returned here is passed straight back to btnSubmit_Click, which judges
            // success only by whether it is empty.
            string Msg = MyCommFun.SendMsg(WeiXinToken, str);

            return Msg;
        }

    }
}

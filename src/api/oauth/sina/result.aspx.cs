/*
 * Page_Load exchanges the query's code for a token through sina_helper, passing this page's own
 * address as the redirect address. On success it stores the provider name, the token and the uid
 * in Session, then redirects to result_json.aspx. When no token comes back, it writes a
 * JSON-shaped error with ret 1 instead.
 */
using System;
using LitJson;
using SelraDex.API.OAuth;
using SelraDex.Common;

namespace SelraDex.Web.api.oauth.sina
{
    /// <summary>
    /// 微博授权的回调：以 code 换 access_token，记入 Session（result_json 读的 oauth_name、oauth_access_token、oauth_openid），再转到 result_json
    /// </summary>
    public class result : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            JsonData token = sina_helper.get_access_token(MyCommFun.QueryString("code"), MyCommFun.getWebSite() + "/api/oauth/sina/result.aspx");
            if (token == null)
            {
                Response.Write("{\"ret\":\"1\", \"msg\":\"出错啦，微博授权失败！\"}");
                return;
            }
            Session["oauth_name"] = "sina";
            Session["oauth_access_token"] = token["access_token"].ToString();
            Session["oauth_openid"] = token["uid"].ToString();
            Response.Redirect("result_json.aspx");
        }
    }
}

/*
 * Exchanges an OAuth authorization code for an access token, then fetches the authorized user's
 * profile from the provider's HTTP API. Both public methods express their request as a lambda and
 * pass it to Call. Call supplies a fresh UTF-8 WebClient, parses the reply with LitJson, and turns
 * network failures, unparseable replies and error replies into null. get_access_token has to come
 * first, because get_info needs the token and uid that it returns.
 */
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;
using System.Collections;
using LitJson;

namespace SelraDex.API.OAuth
{
    /// <summary>
    /// 新浪微博开放平台（api.weibo.com）：以授权码换 access_token，取授权用户的信息；appSettings 的 sina_app_key、sina_app_secret 为本站的应用
    /// </summary>
    public static class sina_helper
    {
        private const string Api = "https://api.weibo.com";

        /// <summary>
        /// 以授权码换 access_token，返回 {access_token, expires_in, uid}；出错时为 null
        /// </summary>
        public static JsonData get_access_token(string code, string redirect_uri)
        {
            NameValueCollection form = new NameValueCollection();
            form["client_id"] = ConfigurationManager.AppSettings["sina_app_key"];
            form["client_secret"] = ConfigurationManager.AppSettings["sina_app_secret"];
            form["grant_type"] = "authorization_code";
            form["code"] = code;
            form["redirect_uri"] = redirect_uri;
            // UploadValues sends the form as an application/x-www-form-urlencoded POST and returns
            // raw bytes, which are decoded here as UTF-8.
            return Call(client => Encoding.UTF8.GetString(client.UploadValues(Api + "/oauth2/access_token", form)));
        }

        /// <summary>
        /// 授权用户 uid 的信息（id、screen_name、profile_image_url、gender 等）；出错时为 null
        /// </summary>
        public static JsonData get_info(string access_token, string uid)
        {
            // Both values are URL-encoded so that characters such as & or + inside the token
            // cannot split the query string.
            return Call(client => client.DownloadString(Api + "/2/users/show.json?access_token=" + WebUtility.UrlEncode(access_token) + "&uid=" + WebUtility.UrlEncode(uid)));
        }

        private static JsonData Call(System.Func<WebClient, string> request)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    JsonData data = JsonMapper.ToObject(request(client));
                    // A reply counts as success only when it is a JSON object without an "error"
                    // key; any other shape gives null.
                    return data.IsObject && !((IDictionary)data).Contains("error") ? data : null;
                }
            }
            catch (System.Exception x) when (x is WebException || x is JsonException)
            {
                // Only WebException and JsonException are mapped to null; any other exception
                // still reaches the caller.
                return null;
            }
        }
    }
}

/*
 * Helpers for WeChat pages: reading request values, converting database objects, building site
 * paths and calling the WeChat web API. Every API call goes through HttpHelper to a fixed host.
 * JsonValue returns an empty string for a field the reply lacks. GetOpenId works over two visits
 * to the same page: the first has no code and redirects to OAuthUrl, and the second carries code
 * and exchanges it for an openid.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;

namespace SelraDex.Common
{
    /// <summary>
    /// 微信页面常用：取参数、微信网页授权取 openid、用户信息、客服消息、关注者列表、二维码
    /// </summary>
    public static class MyCommFun
    {
        private const string WeiXinApi = "https://api.weixin.qq.com";

        public static string QueryString(string name)
        {
            return HttpContext.Current.Request.QueryString[name] ?? "";
        }

        /// <summary>
        /// Request[name] searches the query string, form, cookies and server variables, unlike
        /// QueryString, which reads only the query string.
        /// </summary>
        public static int RequestInt(string name)
        {
            return Utils.StrToInt(HttpContext.Current.Request[name], 0);
        }

        public static string RequestParam(string name)
        {
            return HttpContext.Current.Request[name] ?? "";
        }

        public static string RequestOpenid()
        {
            return QueryString("openid");
        }

        public static string ObjToStr(object obj)
        {
            // Both null and DBNull give an empty string, so database cells can be passed in
            // directly.
            return obj == null || obj == DBNull.Value ? "" : obj.ToString();
        }

        public static int Obj2Int(object obj)
        {
            return Utils.StrToInt(ObjToStr(obj), 0);
        }

        public static decimal Obj2Decimal(object obj, decimal defValue)
        {
            decimal value;
            return decimal.TryParse(ObjToStr(obj), out value) ? value : defValue;
        }

        /// <summary>
        /// 取前 length 个字，截断时加上 suffix
        /// </summary>
        public static string SubStrAddSuffix(string str, int length, string suffix)
        {
            str = str ?? "";
            // For example, str "abcdef" with length 4 and suffix "..." gives "abcd...". A string
            // of at most length characters comes back unchanged.
            return str.Length > length ? str.Substring(0, length) + suffix : str;
        }

        /// <summary>
        /// 本站地址，如 http://wx.hospital.example
        /// </summary>
        public static string getWebSite()
        {
            HttpRequest request = HttpContext.Current.Request;
            // Scheme, host and port, followed by the application path with its trailing slash
            // removed; at the site root, ApplicationPath "/" trims to nothing.
            return request.Url.GetLeftPart(UriPartial.Authority) + request.ApplicationPath.TrimEnd('/');
        }

        /// <summary>
        /// 站点根目录的物理路径
        /// </summary>
        public static string GetRootPath()
        {
            return HttpContext.Current.Server.MapPath("~/").TrimEnd('/', '\\');
        }

        /// <summary>
        /// 微信网页授权：有 code 时换取 openid；没有时转到微信授权，授权后带 code 回到本页
        /// </summary>
        public static string GetOpenId(string appid, string appsecret)
        {
            HttpContext context = HttpContext.Current;
            string code = context.Request.QueryString["code"];
            if (string.IsNullOrEmpty(code))
            {
                // The current absolute URL becomes redirect_uri, so WeChat sends the user back to
                // this same page with code added.
                context.Response.Redirect(OAuthUrl(appid, context.Request.Url.AbsoluteUri));
                return "";
            }
            string json = HttpHelper.GetHtml(WeiXinApi + "/sns/oauth2/access_token?appid=" + appid + "&secret=" + appsecret
                + "&code=" + HttpUtility.UrlEncode(code) + "&grant_type=authorization_code");
            string openid = JsonValue(json, "openid");
            // An error reply has no openid field, so JsonValue gives an empty string and the whole
            // reply text goes into the exception.
            if (openid == "")
            {
                throw new Exception("网页授权失败：" + json);
            }
            return openid;
        }

        /// <summary>
        /// 微信网页授权地址（snsapi_base），授权后转到 redirectUrl
        /// </summary>
        public static string OAuthUrl(string appid, string redirectUrl)
        {
            // redirectUrl is URL-encoded so that its own query string stays inside the
            // redirect_uri value.
            return "https://open.weixin.qq.com/connect/oauth2/authorize?appid=" + appid + "&redirect_uri=" + HttpUtility.UrlEncode(redirectUrl)
                + "&response_type=code&scope=snsapi_base&state=1#wechat_redirect";
        }

        /// <summary>
        /// 关注者的昵称
        /// </summary>
        public static string GetUserInfo(string access_token, string openid)
        {
            string json = HttpHelper.GetHtml(WeiXinApi + "/cgi-bin/user/info?access_token=" + access_token + "&openid=" + HttpUtility.UrlEncode(openid) + "&lang=zh_CN");
            return JsonValue(json, "nickname");
        }

        /// <summary>
        /// 全部关注者的 openid
        /// </summary>
        public static List<string> GetOpenIDs(string access_token)
        {
            List<string> openids = new List<string>();
            string next_openid = "";
            // Pages through the follower list: the next_openid of each reply starts the next
            // request. A reply whose count is 0 or missing ends the loop and returns the ids
            // gathered so far, and this includes an error reply.
            while (true)
            {
                JObject json = JObject.Parse(HttpHelper.GetHtml(WeiXinApi + "/cgi-bin/user/get?access_token=" + access_token + "&next_openid=" + next_openid));
                if ((int?)json["count"] == null || (int)json["count"] == 0)
                {
                    return openids;
                }
                openids.AddRange(json["data"]["openid"].Values<string>());
                next_openid = (string)json["next_openid"];
            }
        }

        /// <summary>
        /// 发客服消息，成功时返回微信的应答，失败时为空
        /// </summary>
        public static string SendMsg(string access_token, string body)
        {
            string json = HttpHelper.PostHtml(WeiXinApi + "/cgi-bin/message/custom/send?access_token=" + access_token, body);
            // Compares errcode as a string. A reply with no errcode gives an empty string and so
            // also counts as a failure.
            return JsonValue(json, "errcode") == "0" ? json : "";
        }

        /// <summary>
        /// 生成带参数的二维码，返回 ticket
        /// </summary>
        public static string CreateQrCode(string access_token, string body)
        {
            string json = HttpHelper.PostHtml(WeiXinApi + "/cgi-bin/qrcode/create?access_token=" + access_token, body);
            string ticket = JsonValue(json, "ticket");
            if (ticket == "")
            {
                throw new Exception("生成二维码失败：" + json);
            }
            // The ticket is returned URL-encoded, ready to put into a query string.
            return HttpUtility.UrlEncode(ticket);
        }

        /// <summary>
        /// 微信应答（JSON）中一个值，没有时为空
        /// </summary>
        private static string JsonValue(string json, string name)
        {
            // The explicit cast turns a numeric JSON value, such as errcode, into its string form.
            // Text that is not valid JSON makes JObject.Parse throw.
            return (string)JObject.Parse(json)[name] ?? "";
        }
    }
}

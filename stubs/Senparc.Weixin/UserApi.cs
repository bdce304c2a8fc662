// Stand-in for the Senparc.Weixin SDK's user API (not served here): WeChat's follower list, page by page.
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Senparc.Weixin.MP.AdvancedAPIs.User
{
    public class OpenIdResultJson_Data
    {
        public List<string> openid { get; set; }
    }

    public class OpenIdResultJson
    {
        public int total { get; set; }
        public int count { get; set; }
        public OpenIdResultJson_Data data { get; set; }
        public string next_openid { get; set; }
    }

    public static class UserApi
    {
        /// <summary>
        /// 关注者列表，从 nextOpenId 之后起
        /// </summary>
        public static OpenIdResultJson Get(string accessToken, string nextOpenId)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                string json = client.DownloadString("https://api.weixin.qq.com/cgi-bin/user/get?access_token=" + accessToken + "&next_openid=" + nextOpenId);
                return JsonConvert.DeserializeObject<OpenIdResultJson>(json);
            }
        }
    }
}

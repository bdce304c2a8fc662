// Stand-in routing for the outside servers the site calls (WeChat API, WeChat Pay, the insurance service, Weibo): web.config's
// <system.net><webRequestModules> hands their URLs to this creator, which makes the request for the stand-in stubs/WeiXin
// (appSettings "StandInBaseUrl") with the same path and query, and the original host in the Host header.
using System;
using System.Configuration;
using System.Net;

namespace StubRequests
{
    public class StandInRequestCreator : IWebRequestCreate
    {
        public WebRequest Create(Uri uri)
        {
            Uri standIn = new Uri(ConfigurationManager.AppSettings["StandInBaseUrl"] ?? "http://127.0.0.1:8081");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(standIn, uri.PathAndQuery));
            request.Host = uri.Authority;
            return request;
        }
    }
}

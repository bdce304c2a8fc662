/*
 * Answers POST requests with a JSON message holding a stored access token and the time it expires,
 * and answers any other method with a JSON error. The token record comes from
 * WeiXinCRMComm.getAccess, and any exception while reading or converting it becomes a JSON failure
 * message instead of an error page.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Newtonsoft.Json;
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.WeiXinComm;

namespace SelraDex.Web.IHospital.OnlineService
{
    /// <summary>
    /// 网上医院—获取 access_token
    /// </summary>
    public class GetaccessToken : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.ContentType = "text/plain";
            // The method is compared upper-cased, so a request sent as "post" is accepted too.
            if (context.Request.HttpMethod.ToUpper() != "POST")
            {
                context.Response.Write(JsonConvert.SerializeObject(new AccessRetMsg<int, string>(-1, "非法访问")));
                context.Response.End();
            }
            else
            {
                try
                {
                    string errMsg = "";
                    wx_property_info access = new WeiXinCRMComm().getAccess(3, out errMsg);
                    // Expiry is createDate plus expires_in seconds: a record created at 10:00:00
                    // with expires_in 7200 reports 12:00:00. A null record or an unconvertible
                    // field throws, and the catch below reports it.
                    context.Response.Write(JsonConvert.SerializeObject(new AccessRetMsg<int, string, string, DateTime>(0, "成功", access.iContent, Convert.ToDateTime(access.createDate).AddSeconds(Convert.ToInt32(access.expires_in)))));
                }
                catch (Exception)
                {
                    context.Response.Write(JsonConvert.SerializeObject(new AccessRetMsg<int, string>(-1, "获取access_token失败")));
                }
            }
        }

        /// <summary>
        /// Returning false makes ASP.NET create a fresh handler for each request instead of reusing
        /// one.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}

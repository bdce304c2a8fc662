/*
 * Accepts only POST requests, reads the whole request body as UTF-8 JSON into a string-keyed
 * dictionary, and checks that three keys hold non-empty values before passing the dictionary to
 * MZCFBLL.GetFeeList and writing its result as the response. The checks run in a fixed order:
 * medOrgOrd, then orgCodg, then appId. Only the first missing key is reported, as a JSON object
 * with code -2 and data "fail". A non-POST request gets code -1 and the response is ended.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using SelraDex.DBUtility;

using Newtonsoft.Json;
using System.IO;

namespace SelraDex.Web.IHospital.OnlineService
{
    public class getfeeList : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            if (context.Request.HttpMethod.ToUpper() != "POST")//返回非法访问
            {
                context.Response.Write(JsonConvert.SerializeObject(new { code = -1, msg = "非法访问" }));
                context.Response.End();
                return;
            }

            Stream s = context.Request.InputStream;//获取请求数据
            // The buffer is sized from the stream's length so that the whole body is read in one
            // call before it is decoded.
            byte[] b = new byte[s.Length];
            s.Read(b, 0, (int)s.Length); //定义流的长度并读出来
            string RequestData = Encoding.UTF8.GetString(b);

            // A body of JSON null deserializes to a null dictionary, which GetValue treats as if
            // every key were missing, so the medOrgOrd message is returned.
            Dictionary<string, object> mydata = JsonConvert.DeserializeObject<Dictionary<string, object>>(RequestData);
            if (!string.IsNullOrEmpty(GetValue(mydata, "medOrgOrd")))
            {
                if (!string.IsNullOrEmpty(GetValue(mydata, "orgCodg")))
                {
                    if (!string.IsNullOrEmpty(GetValue(mydata, "appId")))
                    {
                        context.Response.Write(MZCFBLL.GetFeeList(mydata));
                    }
                    else
                    {
                        context.Response.Write(JsonConvert.SerializeObject(new { code = -2, msg = "渠道编码不能为空", data = "fail" }));
                    }
                }
                else
                {
                    context.Response.Write(JsonConvert.SerializeObject(new { code = -2, msg = "定点机构编码不能为空", data = "fail" }));
                }
            }
            else
            {
                context.Response.Write(JsonConvert.SerializeObject(new { code = -2, msg = "院内订单号不能为空", data = "fail" }));
            }
        }

        /// <summary>
        /// Null dictionary, absent key and null value all give null. Any other value is turned into
        /// text with ToString, so a JSON number such as 5 passes the non-empty checks as "5".
        /// </summary>
        private static string GetValue(Dictionary<string, object> data, string key)
        {
            object value;
            return data != null && data.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        public bool IsReusable
        {
            get
            {
                // Returning false means ASP.NET creates a new handler instance for each request.
                return false;
            }
        }
    }
}

/*
 * Serves a POST-only endpoint that hands WeChat credentials to a caller who proves itself with an
 * HMAC-SHA256 signature. The caller sends a timestamp and a signature in request headers.
 * ProcessRequest rebuilds the signature through GetSignature, which passes a fixed key and a fixed
 * body plus the timestamp to Sha256, and compares it with the header. On a match, the BusType
 * field of the JSON body picks the reply: "1" returns the stored access token with its expiry
 * time, and "2" fetches a JS-API ticket through GetTicket. Every reply is a serialized
 * AccessRetMsg that starts with a code and a message.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Security.Cryptography;
using System.Collections.Generic;
using Newtonsoft.Json;
using SelraDex.Common;
using SelraDex.WeiXinComm;
using SelraDex.Model;
using SelraDex.Web.sytaren.jiaofeiguanli.business;

namespace SelraDex.Web.IHospital.OnlineService
{
    public class GetComParameter : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            //微生活请求接口只支持POST方式访问
            if (context.Request.HttpMethod.ToUpper() != "POST")
            {
                context.Response.Write(JsonConvert.SerializeObject(new AccessRetMsg<int, string>(-1, "非法访问")));
                context.Response.End();
            }
            else
            {
                //接收请求数据
                Stream stream = context.Request.InputStream;
                //签名
                string signature = context.Request.Headers["god-portal-signature"];
                //时间戳
                string timestamp = context.Request.Headers["god-portal-timestamp"];
                // The buffer is sized to the whole body and filled by a single Read call.
                Byte[] res = new Byte[stream.Length];

                stream.Read(res, 0, (int)stream.Length);

                //得到POST请求的数据
                string reqData = System.Text.Encoding.UTF8.GetString(res);

                //获取签名计算一串hash值

                if (signature == GetSignature(timestamp).ToLower())
                {

                    // The comparison above is exact and case-sensitive, and GetSignature returns
                    // uppercase hex that is lowercased there, so the caller must send lowercase
                    // hex. A missing signature header gives null, which never matches.
                    try
                    {
                        // A body that is not a JSON object throws here, and the catch below turns
                        // that into the generic failure reply.
                        Dictionary<string, object> postparm = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqData);

                        string resultErrCode = "";
                        #region 请求分流{
                        // A body without a BusType key throws KeyNotFoundException and also ends
                        // in the failure reply.
                        switch (postparm["BusType"].ToString())
                        {
                            case "1":
                                //返回访问令牌
                                wx_property_info accesstoken_Info = new WeiXinCRMComm().getAccess(3, out resultErrCode);
                                // Expiry is the token's stored creation time plus expires_in
                                // seconds; for example, created at 10:00:00 with expires_in 7200
                                // gives 12:00:00.
                                context.Response.Write(JsonConvert.SerializeObject(new AccessRetMsg<int, string, string, DateTime>(0, "成功", accesstoken_Info.iContent, Convert.ToDateTime(accesstoken_Info.createDate).AddSeconds(Convert.ToInt32(accesstoken_Info.expires_in)))));
                                break;
                            case "2":
                                Wechat_Ticket ticket = GetTicket(new WeiXinCRMComm().getAccessToken(3, out resultErrCode));
                                // The code and message come straight from the ticket response, and
                                // expiry is counted from the current time rather than from when
                                // the ticket was issued.
                                context.Response.Write(JsonConvert.SerializeObject(new AccessRetMsg<string, string, string, DateTime>(ticket.errcode, ticket.errmsg, ticket.ticket, Convert.ToDateTime(DateTime.Now).AddSeconds(Convert.ToInt32(ticket.expires_in)))));
                                break;
                            default:
                                context.Response.Write(JsonConvert.SerializeObject(new AccessRetMsg<int, string>(-1, "非法命令")));
                                break;
                        }
                        #endregion

                    }
                    catch (Exception)
                    {
                        // Every failure in this block, including network or parse errors inside
                        // GetTicket, collapses into this one reply.
                        context.Response.Write(JsonConvert.SerializeObject(new AccessRetMsg<int, string>(-1, "请求处理失败")));
                    }

                }
                else
                {
                    context.Response.Write(JsonConvert.SerializeObject(new AccessRetMsg<int, string>(-1, "非法访问")));
                    context.Response.End();
                }
            }
        }

        /// <summary>
        /// 获取平台签名
        /// </summary>
        /// <param name="strTimestamp">时间戳</param>
        /// <returns></returns>
        public static string GetSignature(string strTimestamp)
        {
            byte[] KEY = Encoding.UTF8.GetBytes("YOUR_PORTAL_SIGN_KEY");

            string body = "YOUR_PORTAL_APP_ID";

            // The timestamp is appended to the body with no separator, so the same timestamp
            // always yields the same signature.
            return Sha256(KEY, body + strTimestamp);

        }

        /// <summary>
        /// Calls the WeChat getticket endpoint with type=jsapi for the given access token and maps
        /// the JSON reply onto Wechat_Ticket.
        /// </summary>
        private static Wechat_Ticket GetTicket(string access_token)
        {
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/ticket/getticket?access_token={0}&type=jsapi", access_token);
            string result = HttpHelper.GetHtml(url);

            var resultObj = JsonConvert.DeserializeObject<Wechat_Ticket>(result);
            return resultObj;
        }

        /// <summary>
        /// 获取签名
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="data">加密URL</param>
        /// <returns></returns>
        public static string Sha256(byte[] token, string data)
        {
            HMACSHA256 hmac = new HMACSHA256(token);
            // BitConverter gives uppercase pairs joined by dashes, such as "AB-CD-…"; removing the
            // dashes leaves 64 uppercase hex characters for the 32-byte hash.
            string signature = BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(data))).Replace("-", string.Empty);
            return signature;
        }


        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET use a new handler instance for each request.
                return false;
            }
        }
    }
}

/*
 * Thin wrappers over WebClient that GET or POST a URL and return the response body as a string.
 * UTF-8 is set for the request and the response text, and each call uses a fresh client.
 */
using System.Net;
using System.Text;

namespace SelraDex.Common
{
    public static class HttpHelper
    {
        /// <summary>
        /// GET 一个地址，返回应答正文（UTF-8）
        /// </summary>
        public static string GetHtml(string url)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                // A non-success status or a network error throws WebException instead of returning
                // text.
                return client.DownloadString(url);
            }
        }

        /// <summary>
        /// POST 一段正文（UTF-8），返回应答正文
        /// </summary>
        public static string PostHtml(string url, string data)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                return client.UploadString(url, "POST", data);
            }
        }
    }
}

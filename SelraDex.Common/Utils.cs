/*
 * General helpers for parsing, string building, paging links and cookies. The parsing methods fall
 * back instead of throwing: StrToInt returns the given default, and StrToDateTime returns the
 * current time. OutPageList renders previous, numbered and next links through PageLink. The cookie
 * writers URL-encode values, and GetCookie decodes them.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace SelraDex.Common
{
    public static class Utils
    {
        public static int StrToInt(string str, int defValue)
        {
            int value;
            // Null and surrounding spaces are tolerated: " 12 " gives 12, while "" or "1.5" gives
            // defValue.
            return int.TryParse((str ?? "").Trim(), out value) ? value : defValue;
        }

        /// <summary>
        /// 转为时间，不是时间时为当前时间
        /// </summary>
        public static DateTime StrToDateTime(string str)
        {
            DateTime value;
            // A value that cannot be parsed becomes the current time, so callers cannot tell it
            // apart from a real time.
            return DateTime.TryParse(str, out value) ? value : DateTime.Now;
        }

        /// <summary>
        /// 把 str 重复 length 次
        /// </summary>
        public static string StringOfChar(int length, string str)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                sb.Append(str);
            }
            return sb.ToString();
        }

        public static string DelLastComma(string str)
        {
            // Drops only one trailing comma: "a,b,," becomes "a,b,".
            return str.EndsWith(",") ? str.Substring(0, str.Length - 1) : str;
        }

        /// <summary>
        /// 去掉 HTML 标记，取前 length 个字
        /// </summary>
        public static string DropHTML(string htmlstring, int length)
        {
            // Removes everything from each < to the next >, then turns &nbsp; into a space; other
            // entities stay as they are.
            string text = Regex.Replace(htmlstring ?? "", "<[^>]*>", "").Replace("&nbsp;", " ").Trim();
            return text.Length > length ? text.Substring(0, length) : text;
        }

        /// <summary>
        /// 组合链接：url?keys，keys 中的 {0}{1}… 依次填入（编码后的）values
        /// </summary>
        public static string CombUrlTxt(string _url, string _keys, params string[] _values)
        {
            object[] values = new object[_values.Length];
            for (int i = 0; i < _values.Length; i++)
            {
                // Each value is URL-encoded before formatting. For example, _keys
                // "id={0}&name={1}" with values "5" and "a b" gives url?id=5&name=a+b.
                values[i] = HttpUtility.UrlEncode(_values[i] ?? "");
            }
            return _url + "?" + string.Format(_keys, values);
        }

        /// <summary>
        /// 分页链接：linkUrl 中的 __id__ 换成页码，当前页前后各显示 centSize/2 页
        /// </summary>
        public static string OutPageList(int pageSize, int pageIndex, int totalCount, string linkUrl, int centSize)
        {
            // Ceiling division: totalCount 45 with pageSize 10 gives 5 pages, and zero rows still
            // gives one page.
            int pageCount = Math.Max(1, (totalCount + pageSize - 1) / pageSize);
            pageIndex = Math.Min(Math.Max(1, pageIndex), pageCount);
            StringBuilder sb = new StringBuilder();
            if (pageIndex > 1)
            {
                sb.Append(PageLink(linkUrl, pageIndex - 1, "上一页"));
            }
            // With pageIndex 5 and centSize 5, first is 3 and last is 7 when there are at least 7
            // pages. Near the end the window is cut off at pageCount instead of shifted back: page
            // 10 of 10 shows only 8 to 10.
            int first = Math.Max(1, pageIndex - centSize / 2);
            int last = Math.Min(pageCount, first + centSize - 1);
            for (int i = first; i <= last; i++)
            {
                // The current page is a plain span, not a link.
                sb.Append(i == pageIndex ? "<span class=\"current\">" + i + "</span>" : PageLink(linkUrl, i, i.ToString()));
            }
            if (pageIndex < pageCount)
            {
                sb.Append(PageLink(linkUrl, pageIndex + 1, "下一页"));
            }
            return sb.ToString();
        }

        private static string PageLink(string linkUrl, int page, string text)
        {
            return "<a href=\"" + linkUrl.Replace("__id__", page.ToString()) + "\">" + text + "</a>";
        }

        public static string GetCookie(string strName)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[strName];
            // A missing cookie gives an empty string. Values are decoded to match the encoding
            // done by WriteCookie.
            return cookie == null ? "" : HttpUtility.UrlDecode(cookie.Value);
        }

        public static void WriteCookie(string strName, string strValue)
        {
            WriteCookie(strName, strValue, 0);
        }

        /// <summary>
        /// 写 cookie，expires 为分钟，0 为会话 cookie
        /// </summary>
        public static void WriteCookie(string strName, string strValue, int expires)
        {
            HttpCookie cookie = new HttpCookie(strName, HttpUtility.UrlEncode(strValue));
            if (expires > 0)
            {
                // Without Expires, the browser keeps the cookie only for the session.
                cookie.Expires = DateTime.Now.AddMinutes(expires);
            }
            HttpContext.Current.Response.AppendCookie(cookie);
        }

        /// <summary>
        /// 写 cookie 的一个键
        /// </summary>
        public static void WriteCookie(string strName, string key, string strValue)
        {
            // Starts from the request's existing cookie, so the keys it already holds are sent
            // back along with the new one.
            HttpCookie cookie = HttpContext.Current.Request.Cookies[strName] ?? new HttpCookie(strName);
            cookie[key] = HttpUtility.UrlEncode(strValue);
            HttpContext.Current.Response.AppendCookie(cookie);
        }
    }
}

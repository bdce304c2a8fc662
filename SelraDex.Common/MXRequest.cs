/*
 * Reads query-string values of the current request. A missing name gives an empty string, and a
 * value that is not an integer gives 0 or the chosen default.
 */
using System.Web;

namespace SelraDex.Common
{
    public static class MXRequest
    {
        public static string GetQueryString(string strName)
        {
            return HttpContext.Current.Request.QueryString[strName] ?? "";
        }

        public static int GetQueryInt(string strName)
        {
            return GetQueryInt(strName, 0);
        }

        public static int GetQueryInt(string strName, int defValue)
        {
            return Utils.StrToInt(GetQueryString(strName), defValue);
        }
    }
}

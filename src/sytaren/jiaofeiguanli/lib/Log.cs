/*
 * A static logger that writes each entry as a row in YY_WXLOG through DbHelperSQL. Debug, Info and
 * Error differ only in the type text they pass to WriteLog.
 */
using System;
using System.Web;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.jiaofeiguanli.lib
{
	public class Log
	{
		/// <summary>
		/// This value is built from the current request when the class is first used, so that first
		/// use must happen while an HTTP request is active.
		/// </summary>
		public static string path = HttpContext.Current.Request.PhysicalApplicationPath + "logs";

		public static void Debug(string className, string content)
		{
		    WriteLog("DEBUG", className, content);
		}

		public static void Info(string className , string content)
		{
            WriteLog("INFO", className, content);
		}

		public static void Error(string className, string content)
		{
            WriteLog("ERROR", className, content);
		}

		protected static void WriteLog(string type, string className,string content)
		{
		    // The timestamp includes milliseconds, and createtype is always '1'. Any exception
		    // from the insert is swallowed, so a logging call never throws to its caller.
		    string createtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
			string sql = "INSERT INTO YY_WXLOG (logtype,logclassName,logcontent,createtime,createtype)  VALUES     ('" + (type ?? "").Replace("'", "''") + "','"+ (className ?? "").Replace("'", "''") +"','" + (content ?? "").Replace("'", "''") + "','"+ createtime +"','1' )";
            try
            {
                DbHelperSQL.ExecuteSql(sql);
            }catch{}

		}

	}
}

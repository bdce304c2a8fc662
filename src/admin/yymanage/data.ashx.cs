/*
 * Builds an HTML table fragment listing each doctor's schedule for one department (ksid) on one
 * date (key), and answers only admin sessions. When type is Delete it first removes that doctor's
 * rows for the date. It then reads the department's shift names and writes them as table headers.
 * The same names become PIVOT columns over V_YSHYSZ, giving one row per doctor with a value per
 * shift. Header and rows are concatenated and written as the whole response.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.DBUtility;

namespace SelraDex.Web.admin.yymanage
{
    public class Data : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal; null gives an
        /// empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Prepares a value for a single-quoted argument inside a javascript: href.
        /// JavaScriptStringEncode escapes quotes and control characters. % becomes %25 so that the
        /// browser's percent-decoding of the javascript: URL gives back the original text. The
        /// result is then attribute-encoded for the surrounding double quotes.
        /// </summary>
        private static string JsArg(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(value ?? "").Replace("%", "%25"));
        }

        public void ProcessRequest(HttpContext context)
        {
            // Without an admin session the handler writes nothing.
            if (context.Session[SelraDex.Web.UI.ManagePage.SessionAdmin] == null)
            {
                return;
            }

            string headerHtml = "";
            string rowsHtml = "";
            string key = MXRequest.GetQueryString("key");
            string KSID = MXRequest.GetQueryString("ksid");
            string ysid = MXRequest.GetQueryString("ysid");
            string type = MXRequest.GetQueryString("type");
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(KSID))
            {
                // The delete runs before the query below, so the returned rows already leave out
                // the removed doctor.
                if (type == "Delete")
                {
                    string strsqlDel = "delete from  YY_YSPBB where ksid='" + SqlText(KSID) + "' and riqi='" + SqlText(key) + "' and ysid='" + SqlText(ysid) + "' ";
                    DbHelperSQL.ExecuteSql(strsqlDel);
                }

                string shiftSql = "select BANCINAME from YY_BANCI where BANCILEIXINGID =(select  bclx from YY_KSGL where id='" + SqlText(KSID) + "')"; 
                DataTable shifts = DbHelperSQL.Query(shiftSql).Tables[0];
                // With no shifts the header stays empty, and the empty column list below also
                // yields no rows.
                if (shifts.Rows.Count > 0)
                {
                    headerHtml += "<table id=\"testtable\" width=\"100%\" border=\"1px\" cellspacing=\"0\" cellpadding=\"0\" class=\"ltable\">"
                                 + "<tr><th width=\"8%\">选择</th>";
                    headerHtml += " <th align=\"center\" width=\"10%\" >医生名称</th>";
                    for (int j = 0; j < shifts.Rows.Count; j++)
                    {
                        headerHtml += " <th align=\"center\" width=\"10%\" >" + shifts.Rows[j]["BANCINAME"].ToString() + "</th>";
                    }
                    headerHtml +="   <th width=\"12%\">操作</th> </tr>";
                }


                string pivotShiftSql = "select BANCINAME from YY_BANCI where BANCILEIXINGID=(select bclx from YY_KSGL where id='" + SqlText(KSID) + "')";
                DataTable pivotShifts = DbHelperSQL.Query(pivotShiftSql).Tables[0];
                string pivotColumns = "";
                if (pivotShifts.Rows.Count > 0)
                {
                    for (int j = 0; j < pivotShifts.Rows.Count;j++)
                    {
                        pivotColumns = pivotColumns + "[" + pivotShifts.Rows[j]["BANCINAME"].ToString() + "],";
                    }
                    // Drops the trailing comma: shifts A and B give "[A],[B]," and then "[A],[B]".
                    pivotColumns = pivotColumns.Substring(0,pivotColumns.Length-1);
                }
                string strsql = "SELECT  * FROM    V_YSHYSZ PIVOT( MAX(hys) FOR bcmc IN ( "+pivotColumns+" ) ) a where ksid='" + SqlText(KSID) + "' and riqi='" + SqlText(key) + "'";
                // An empty column list would make PIVOT ... IN () invalid SQL, so the query is
                // skipped and an empty table is used.
                DataTable dt = pivotColumns == "" ? new DataTable() : DbHelperSQL.Query(strsql).Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    rowsHtml += " <tr><td align=\"center\"><input name=\"Checkbox\" id=\"Checkbox" + i.ToString() + "\" type=\"checkbox\" /><input id=\"Hidden1\" value=\"" + dt.Rows[i]["ksid"].ToString() + "\" type=\"hidden\" /></td>";
                    rowsHtml += " <td align=\"center\">" + dt.Rows[i]["ysmc"].ToString() + "</td>";
                    // The loop takes the first four columns of the pivot result as non-shift
                    // columns; each later column is a shift, and its name is passed as sjd in the
                    // edit link.
                    for (int j = 4; j < dt.Columns.Count; j++)
                    {
                        rowsHtml += " <td align=\"center\"><a href=\"haoyuanshezhiedit.aspx?action=Edit&ksid=" + dt.Rows[i]["ksid"].ToString() + "&riqi=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(key)) + "&ysid=" + dt.Rows[i]["ysid"].ToString() + "&sjd=" + dt.Columns[j].ColumnName.ToString() + "\">" + dt.Rows[i][j].ToString() + "</a> </td>";
                    }
                    // The four GetClickValue arguments match the key, ksid, ysid and type
                    // parameters this handler reads.
                    rowsHtml += "  <td align=\"center\"><a href=\"JavaScript:GetClickValue('" + JsArg(key) + "','" + JsArg(KSID) + "','" + JsArg(dt.Rows[i]["ysid"].ToString()) + "','Delete')\">删除</a> </td></tr>";
                }
            }

           context.Response.Write(headerHtml + rowsHtml);
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}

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
    public class Data : IHttpHandler
    {
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private static string JsArg(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(value ?? "").Replace("%", "%25"));
        }

        public void ProcessRequest(HttpContext context)
        {

            string kkkk22 = "";
            string str2 = "";
            string key = MXRequest.GetQueryString("key");
            string KSID = MXRequest.GetQueryString("ksid");
            string typeys = MXRequest.GetQueryString("ysid");
            string type = MXRequest.GetQueryString("type");
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(KSID))
            {
                if (type == "Delete")
                {
                    string strsqlDel = "delete from  YY_YSPBB where ksid='" + SqlText(KSID) + "' and riqi='" + SqlText(key) + "' and ysid='" + SqlText(typeys) + "' ";
                    DbHelperSQL.ExecuteSql(strsqlDel);
                }

                string strsql33 = "select BANCINAME from YY_BANCI where BANCILEIXINGID =(select  bclx from YY_KSGL where id='" + SqlText(KSID) + "')"; 
                DataTable dtp22 = DbHelperSQL.Query(strsql33).Tables[0];
                if (dtp22.Rows.Count > 0)
                {
                    kkkk22 += "<table id=\"testtable\" width=\"100%\" border=\"1px\" cellspacing=\"0\" cellpadding=\"0\" class=\"ltable\">"
                                 + "<tr><th width=\"8%\">选择</th>";
                    kkkk22 += " <th align=\"center\" width=\"10%\" >医生名称</th>";
                    for (int j = 0; j < dtp22.Rows.Count; j++)
                    {
                        kkkk22 += " <th align=\"center\" width=\"10%\" >" + dtp22.Rows[j]["BANCINAME"].ToString() + "</th>";
                    }
                    kkkk22 +="   <th width=\"12%\">操作</th> </tr>";
                }


                string strsql78 = "select BANCINAME from YY_BANCI where BANCILEIXINGID=(select bclx from YY_KSGL where id='" + SqlText(KSID) + "')";
                DataTable dtp8 = DbHelperSQL.Query(strsql78).Tables[0];
                string str8 = "";
                if (dtp8.Rows.Count > 0)
                {
                    for (int j = 0; j < dtp8.Rows.Count;j++)
                    {
                        str8 = str8 + "[" + dtp8.Rows[j]["BANCINAME"].ToString() + "],";
                    }
                    str8 = str8.Substring(0,str8.Length-1);
                }
                string strsql = "SELECT  * FROM    V_YSHYSZ PIVOT( MAX(hys) FOR bcmc IN ( "+str8+" ) ) a where ksid='" + SqlText(KSID) + "' and riqi='" + SqlText(key) + "'";
                DataTable dt = str8 == "" ? new DataTable() : DbHelperSQL.Query(strsql).Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    str2 += " <tr><td align=\"center\"><input name=\"Checkbox\" id=\"Checkbox" + i.ToString() + "\" type=\"checkbox\" /><input id=\"Hidden1\" value=\"" + dt.Rows[i]["ksid"].ToString() + "\" type=\"hidden\" /></td>";
                    str2 += " <td align=\"center\">" + dt.Rows[i]["ysmc"].ToString() + "</td>";
                    for (int j = 4; j < dt.Columns.Count; j++)
                    {
                        str2 += " <td align=\"center\"><a href=\"haoyuanshezhiedit.aspx?action=Edit&ksid=" + dt.Rows[i]["ksid"].ToString() + "&riqi=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(key)) + "&ysid=" + dt.Rows[i]["ysid"].ToString() + "&sjd=" + dt.Columns[j].ColumnName.ToString() + "\">" + dt.Rows[i][j].ToString() + "</a> </td>";
                    }
                    str2 += "  <td align=\"center\"><a href=\"JavaScript:GetClickValue('" + JsArg(key) + "','" + JsArg(KSID) + "','" + JsArg(dt.Rows[i]["ysid"].ToString()) + "','Delete')\">删除</a> </td></tr>";
                }
            }

           context.Response.Write(kkkk22 + str2);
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

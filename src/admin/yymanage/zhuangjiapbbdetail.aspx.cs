/*
 * Builds a pivoted grid for the ksid and key query values. Shift names come from YY_BANCI for the
 * bclx of the YY_KSGL row with that ksid. These names become header cells and per-row cell
 * templates in the public HTML strings. The same names, bracketed, form the column list of a PIVOT
 * over V_YSHYSZ, whose rows, filtered by ksid and by key as riqi, are bound to rptList1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.DBUtility;
using SelraDex.Common;

namespace SelraDex.Web.admin.yymanage
{
    public partial class zhuangjiapbbdetail : SelraDex.Web.UI.ManagePage
    {
        /// <summary>
        /// Both query values are read during field initialization, and Page_Load does nothing
        /// unless both are non-empty.
        /// </summary>
        string key = SelraDex.Common.MXRequest.GetQueryString("key");
        string strksid = SelraDex.Common.MXRequest.GetQueryString("ksid");
        public string strHeadHtml = "";
        public string strBodyHtml = "";
        public string strEndHtml = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(strksid))
            {
                // Single quotes are doubled so each value stays inside its quoted SQL literal.
                string safeksid = strksid.Replace("'", "''");
                string safekey = key.Replace("'", "''");
                #region 取出头部
                string strheadHtml = " select BANCINAME from YY_BANCI where BANCILEIXINGID =(select  bclx from YY_KSGL where id='" + safeksid + "')";
                DataTable headdt = DbHelperSQL.Query(strheadHtml).Tables[0];
                if (headdt.Rows.Count > 0)
                {
                    strHeadHtml += "<table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\" class=\"ltable\"><tr><th width=\"8%\">选择</th>";
                    strHeadHtml += " <th align=\"center\" width=\"20%\" >医生名称</th>";
                    // Each shift name adds one header cell, so the header has one column per
                    // pivoted column.
                    for (int i = 0; i < headdt.Rows.Count; i++)
                    {
                        strHeadHtml += " <th align=\"center\" width=\"20%\" >" + headdt.Rows[i]["BANCINAME"].ToString() + "</th>";
                    }
                    strHeadHtml += "   <th width=\"12%\">操作</th></tr>";

                    strBodyHtml += " <tr><td align=\"center\"><asp:CheckBox ID=\"chkId\" CssClass=\"checkall\" runat=\"server\" Enabled=\"true\" style=\"vertical-align:middle;\" /><asp:HiddenField ID=\"hidId\" Value='<%#Eval(\"id\")%>' runat=\"server\" /></td>";
                    strBodyHtml += " <td><%# Eval(\"ysmc\")%></td>";
                    for (int i = 0; i < headdt.Rows.Count; i++)
                    {
                        // Each body cell refers to a column named after the shift, matching the
                        // column names the PIVOT produces.
                        strBodyHtml += " <td><%# Eval(\"" + headdt.Rows[i]["BANCINAME"].ToString() + "\")%></td>";
                    }
                    strBodyHtml += " <td align=\"center\" style=\"white-space:nowrap;word-break:break-all;overflow:hidden;\"><a href=\"banciedit.aspx?action=<%#MXEnums.ActionEnum.Edit %>&BANCIID=<%#Eval(\"id\")%>\">修改</a></td> </tr>";
                }
                #endregion 取出头部

                string strcolsql = "select BANCINAME from YY_BANCI where BANCILEIXINGID=(select bclx from YY_KSGL where id='" + safeksid + "')";
                DataTable coldt = DbHelperSQL.Query(strcolsql).Tables[0];
                string strcols = "";
                if (coldt.Rows.Count > 0)
                {
                    for (int i = 0; i < coldt.Rows.Count; i++)
                    {
                        // Brackets let shift names with spaces or other characters serve as column
                        // identifiers. For example, names 早班 and 晚班 build "[早班],[晚班],", which is
                        // trimmed to "[早班],[晚班]".
                        strcols += "[" + coldt.Rows[i]["BANCINAME"].ToString() + "],";
                    }
                    strcols = strcols.Substring(0, strcols.Length - 1);
                }

                // With no shift names the PIVOT's IN list would be empty, so the page stops
                // without binding.
                if (strcols == "")
                    return;
                // PIVOT turns each bcmc value into its own column holding MAX(hys), grouping by
                // the view's other columns. The result is then filtered by ksid and riqi.
                string sqlstr = "SELECT  * FROM    V_YSHYSZ PIVOT( MAX(hys) FOR bcmc IN ( " + strcols + " ) ) a where ksid='" + safeksid + "' and riqi='" + safekey + "'";
                DataTable StrData = DbHelperSQL.Query(sqlstr).Tables[0];
                rptList1.DataSource = StrData;
                rptList1.DataBind();
            } 
        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {

        }
    }
}

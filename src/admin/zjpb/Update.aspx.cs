/*
 * Links rows of YY_Person to records in YY_ZGBMK by name when the button is clicked. For each
 * person with an empty remark, all whitespace is stripped from zjname and YY_ZGBMK is searched for
 * that exact name through QueryHIS. Only a single match writes its id into remark. Rows with no
 * match or several matches keep an empty remark and are tried again on the next click.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SelraDex.Web.admin.zjpb
{
    public partial class Update : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void Button1_OnClick(object sender, EventArgs e)
        {
            // Counts the rows whose update reported at least one affected row.
            int i = 0;
            string sql = "SELECT     id, wid, zjname, sex, zhicheng, sskeshi, touxiang, iszhuanjia, jianjie, jieshao, shanchanglingyu, isdel, remark, add_time, createid, sort_id\r\nFROM         YY_Person where remark=''";
            System.Data.DataTable dt = SelraDex.DBUtility.DbHelperSQL.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int m = 0; m < dt.Rows.Count; m++)
                {
                    string zjname = "";
                    // \s* matches every run of whitespace, so "A B " becomes "AB".
                    System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"\s*");
                    zjname = r.Replace(dt.Rows[m]["zjname"].ToString(), "");
                    // Single quotes are doubled so that the name stays inside the SQL literal.
                    string hissql = "select * from YY_ZGBMK where name='" + zjname.Replace("'", "''") + "'";
                    System.Data.DataTable hisdt = SelraDex.DBUtility.DbHelperSQL.QueryHIS(hissql, 3, "HIS").Tables[0];
                    // Zero matches or several matches are skipped, so an ambiguous name is never
                    // linked to one of its candidates.
                    if (hisdt.Rows.Count == 1)
                    {
                        // Convert.ToInt32 throws if the id cell is not an integer.
                        string sqlup = " update YY_Person set remark='" + hisdt.Rows[0]["id"].ToString().Replace("'", "''") + "' where id=" + Convert.ToInt32(dt.Rows[m]["id"].ToString()) + "";
                        if (SelraDex.DBUtility.DbHelperSQL.ExecuteSql(sqlup) > 0)
                        {
                            i++;
                        }
                    }
                }
            }
        }
    }
}

/*
 * Looks up the template folder name a wid uses for a module in wx_module_templates.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 公众号各模块所用的模版
    /// </summary>
    public class wx_module_templates
    {
        /// <summary>
        /// 公众号该模块（如 "shop"）的模版目录名，没有设置时为空串
        /// </summary>
        public string GetTemplatesFileNameByWid(string moduleName, int wid)
        {
            // When several rows exist for one module and wid, the lowest id wins.
            DataTable dt = DbHelperSQL.Query("select top 1 templateFileName from wx_module_templates where moduleName=@moduleName and wid=@wid order by id",
                new SqlParameter("@moduleName", moduleName), new SqlParameter("@wid", wid)).Tables[0];
            return dt.Rows.Count == 0 ? "" : dt.Rows[0]["templateFileName"].ToString();
        }
    }
}

/*
 * Lists reply rules with a caller-written condition and loads one rule's keywords by id.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 公众号的关键词回复规则
    /// </summary>
    public class wx_requestRule
    {
        public DataSet GetList(string strWhere)
        {
            return DbHelperSQL.Query("select * from wx_requestRule" + ListHelper.Where(strWhere));
        }

        public Model.wx_requestRule GetModel(int id)
        {
            DataTable dt = DbHelperSQL.Query("select * from wx_requestRule where id=@id", new SqlParameter("@id", id)).Tables[0];
            // Only reqKeywords is filled in the model; an unknown id gives null.
            return dt.Rows.Count == 0 ? null : new Model.wx_requestRule { reqKeywords = dt.Rows[0]["reqKeywords"].ToString() };
        }
    }
}

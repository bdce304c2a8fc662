/*
 * Loads one wx_userweixin row either by id or by manager uId. Both lookups pass their DataSet to
 * ToModel, which copies five columns into a Model.wx_userweixin.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 公众号
    /// </summary>
    public class wx_userweixin
    {
        public Model.wx_userweixin GetModel(int id)
        {
            return ToModel(DbHelperSQL.Query("select top 1 * from wx_userweixin where id=@id", new SqlParameter("@id", id)));
        }

        /// <summary>
        /// 管理员所管理的公众号
        /// </summary>
        public Model.wx_userweixin GetModelByManager(int uId)
        {
            // When a manager has several rows, order by id picks the one with the smallest id.
            return ToModel(DbHelperSQL.Query("select top 1 * from wx_userweixin where uId=@uId order by id", new SqlParameter("@uId", uId)));
        }

        private static Model.wx_userweixin ToModel(DataSet ds)
        {
            // No matching row gives null instead of an exception, so callers must check the result
            // before using it.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            DataRow row = ds.Tables[0].Rows[0];
            return new Model.wx_userweixin
            {
                id = (int)row["id"],
                wxName = row["wxName"].ToString(),
                wxId = row["wxId"].ToString(),
                AppId = row["AppId"].ToString(),
                AppSecret = row["AppSecret"].ToString()
            };
        }
    }
}

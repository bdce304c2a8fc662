/*
 * Loads, updates and deletes appointment records in YY_YYJLB by id. GetModel fills only the four
 * fields that Update writes back, so a record read, changed and saved touches those columns alone.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 预约记录（yystatus 0 预约、1 确认、2 付费、3 取消）
    /// </summary>
    public class YY_YYJLB
    {
        public Model.YY_YYJLB GetModel(int id)
        {
            // An unknown id leaves the table empty and the method returns null; other columns of a
            // found row are not copied into the model.
            DataTable dt = DbHelperSQL.Query("select * from YY_YYJLB where id=@id", new SqlParameter("@id", id)).Tables[0];
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = dt.Rows[0];
            return new Model.YY_YYJLB
            {
                id = (int)row["id"],
                yystatus = row["yystatus"].ToString(),
                confirmshijian = row["confirmshijian"].ToString(),
                confirmperson = row["confirmperson"].ToString()
            };
        }

        /// <summary>
        /// 签到：改预约状态与确认人、确认时间
        /// </summary>
        public bool Update(Model.YY_YYJLB model)
        {
            // Null status, time or person is stored as "" instead of DBNull; columns not listed
            // keep their values.
            return DbHelperSQL.ExecuteSql("update YY_YYJLB set yystatus=@yystatus,confirmshijian=@confirmshijian,confirmperson=@confirmperson where id=@id",
                new SqlParameter("@id", model.id), new SqlParameter("@yystatus", model.yystatus ?? ""),
                new SqlParameter("@confirmshijian", model.confirmshijian ?? ""), new SqlParameter("@confirmperson", model.confirmperson ?? "")) > 0;
        }

        public bool Delete(int id)
        {
            return DbHelperSQL.ExecuteSql("delete from YY_YYJLB where id=@id", new SqlParameter("@id", id)) > 0;
        }
    }
}

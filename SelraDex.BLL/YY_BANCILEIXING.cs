/*
 * CRUD for shift types. Parameters maps a model to one shared parameter set used by both Add and
 * Update. GetModel maps a row back, turning null text columns into empty strings through ToString.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 班次类型（科室的 bclx）
    /// </summary>
    public class YY_BANCILEIXING
    {
        public bool Exists(int LeixingId)
        {
            // The direct int cast relies on count(1) coming back as an SQL int.
            return (int)DbHelperSQL.Query("select count(1) from YY_BANCILEIXING where LeixingId=@LeixingId", new SqlParameter("@LeixingId", LeixingId)).Tables[0].Rows[0][0] > 0;
        }

        public bool Add(Model.YY_BANCILEIXING model)
        {
            // The insert ignores @LeixingId, so the model's id is not written.
            return DbHelperSQL.ExecuteSql("insert into YY_BANCILEIXING(LeixingName,Remark,Isdel) values(@LeixingName,@Remark,@Isdel)", Parameters(model)) > 0;
        }

        public bool Update(Model.YY_BANCILEIXING model)
        {
            // The row is picked by model.LeixingId; an id of 0 or a missing id affects nothing and
            // returns false.
            return DbHelperSQL.ExecuteSql("update YY_BANCILEIXING set LeixingName=@LeixingName,Remark=@Remark,Isdel=@Isdel where LeixingId=@LeixingId", Parameters(model)) > 0;
        }

        public bool Delete(int LeixingId)
        {
            return DbHelperSQL.ExecuteSql("delete from YY_BANCILEIXING where LeixingId=@LeixingId", new SqlParameter("@LeixingId", LeixingId)) > 0;
        }

        public Model.YY_BANCILEIXING GetModel(int LeixingId)
        {
            DataTable dt = DbHelperSQL.Query("select * from YY_BANCILEIXING where LeixingId=@LeixingId", new SqlParameter("@LeixingId", LeixingId)).Tables[0];
            if (dt.Rows.Count == 0)
            {
                // A missing id yields null rather than an exception, so callers must check the
                // result.
                return null;
            }
            DataRow row = dt.Rows[0];
            // LeixingId is cast directly and must not be null; the text columns use ToString, so
            // DBNull becomes "".
            return new Model.YY_BANCILEIXING
            {
                LeixingId = (int)row["LeixingId"],
                LeixingName = row["LeixingName"].ToString(),
                Remark = row["Remark"].ToString(),
                Isdel = row["Isdel"].ToString()
            };
        }

        public DataSet GetList(string strWhere)
        {
            // strWhere is appended verbatim after where, and the order is fixed at LeixingId.
            return DbHelperSQL.Query("select * from YY_BANCILEIXING" + ListHelper.Where(strWhere) + " order by LeixingId");
        }

        private static SqlParameter[] Parameters(Model.YY_BANCILEIXING model)
        {
            // Null strings are sent as "", because a SqlParameter whose value is null counts as
            // not supplied and the command would fail.
            return new[]
            {
                new SqlParameter("@LeixingId", model.LeixingId), new SqlParameter("@LeixingName", model.LeixingName ?? ""),
                new SqlParameter("@Remark", model.Remark ?? ""), new SqlParameter("@Isdel", model.Isdel ?? "")
            };
        }
    }
}

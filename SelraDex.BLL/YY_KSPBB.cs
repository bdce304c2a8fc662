/*
 * Weekly department schedule: CRUD on rows of account, department and weekday, a duplicate check
 * on that triple, and lists joined with department names.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 科室排班：科室在星期几（riqi 1-7）出诊
    /// </summary>
    public class YY_KSPBB
    {
        public bool Exists(int id)
        {
            // The direct int cast relies on count(1) coming back as an SQL int.
            return (int)DbHelperSQL.Query("select count(1) from YY_KSPBB where id=@id", new SqlParameter("@id", id)).Tables[0].Rows[0][0] > 0;
        }

        /// <summary>
        /// 该公众号该科室该日是否已排
        /// </summary>
        public bool Exists(Model.YY_KSPBB model)
        {
            // Only wid, keshiid and riqi are used from the full parameter set. Add does not run
            // this check, so callers must call it first to avoid scheduling a day twice.
            return (int)DbHelperSQL.Query("select count(1) from YY_KSPBB where wid=@wid and keshiid=@keshiid and riqi=@riqi", Parameters(model)).Tables[0].Rows[0][0] > 0;
        }

        public bool Add(Model.YY_KSPBB model)
        {
            // add_time is sent as text, "" when null; the insert ignores @id.
            return DbHelperSQL.ExecuteSql("insert into YY_KSPBB(wid,keshiid,riqi,add_time) values(@wid,@keshiid,@riqi,@add_time)", Parameters(model)) > 0;
        }

        public bool Update(Model.YY_KSPBB model)
        {
            // The row is picked by model.id; a missing id returns false.
            return DbHelperSQL.ExecuteSql("update YY_KSPBB set wid=@wid,keshiid=@keshiid,riqi=@riqi,add_time=@add_time where id=@id", Parameters(model)) > 0;
        }

        public bool Delete(int id)
        {
            // Returns false when no row has that id.
            return DbHelperSQL.ExecuteSql("delete from YY_KSPBB where id=@id", new SqlParameter("@id", id)) > 0;
        }

        public Model.YY_KSPBB GetModel(int id)
        {
            DataTable dt = DbHelperSQL.Query("select * from YY_KSPBB where id=@id", new SqlParameter("@id", id)).Tables[0];
            if (dt.Rows.Count == 0)
            {
                // A missing id yields null, so callers must check the result.
                return null;
            }
            DataRow row = dt.Rows[0];
            // Integer columns go through ListHelper.Int, so DBNull becomes 0.
            return new Model.YY_KSPBB
            {
                id = (int)row["id"],
                wid = ListHelper.Int(row["wid"]),
                keshiid = ListHelper.Int(row["keshiid"]),
                riqi = ListHelper.Int(row["riqi"]),
                add_time = row["add_time"].ToString()
            };
        }

        /// <summary>
        /// 全部科室排班，带科室名 ksmc
        /// </summary>
        public DataSet GetkspbbList()
        {
            // Not filtered by account. The left join keeps rows whose department no longer exists,
            // with a null ksmc.
            return DbHelperSQL.Query("select a.*,k.ksmc from YY_KSPBB a left join YY_KSGL k on k.id=a.keshiid order by a.keshiid,a.riqi");
        }

        /// <summary>
        /// 公众号科室排班的一页：keshiid 0 为全部科室；带科室名 ksmc
        /// </summary>
        public DataSet GetWCodeList(int wid, int keshiid, int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // A keshiid of 0 or less turns into a blank condition that And drops, while @keshiid
            // is still sent. keshiid 5 gives "wid=@wid and keshiid=@keshiid" plus strWhere.
            return ListHelper.Page("(select a.*,k.ksmc from YY_KSPBB a left join YY_KSGL k on k.id=a.keshiid) t",
                ListHelper.And("wid=@wid", keshiid > 0 ? "keshiid=@keshiid" : "", strWhere), filedOrder, pageSize, pageIndex, out recordCount,
                new SqlParameter("@wid", wid), new SqlParameter("@keshiid", keshiid));
        }

        private static SqlParameter[] Parameters(Model.YY_KSPBB model)
        {
            // Shared by Exists, Add and Update; each statement uses only the names it mentions.
            return new[]
            {
                new SqlParameter("@id", model.id), new SqlParameter("@wid", model.wid), new SqlParameter("@keshiid", model.keshiid),
                new SqlParameter("@riqi", model.riqi), new SqlParameter("@add_time", model.add_time ?? "")
            };
        }
    }
}

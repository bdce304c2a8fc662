/*
 * Reads and writes YY_SFLXSQ rows through DbHelperSQL, binding every value as a named parameter.
 * Add, Update and the pair form of Exists all take their values from the shared Parameters
 * builder, and each statement ignores the ones it does not name. Add returns the new identity, and
 * GetModel returns null when no row has the id. GetWCodeList pages a derived table that adds
 * SFLXNAME from YY_SFLX.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 收费类型授权：哪个管理员（USERID）可收哪种费（SFLEID）
    /// </summary>
    public class YY_SFLXSQ
    {
        public bool Exists(int id)
        {
            // count(1) always gives one row, holding 0 when no row has the id, so Rows[0][0] is
            // present for any input.
            return (int)DbHelperSQL.Query("select count(1) from YY_SFLXSQ where id=@id", new SqlParameter("@id", id)).Tables[0].Rows[0][0] > 0;
        }

        /// <summary>
        /// 该管理员是否已有该收费类型的授权
        /// </summary>
        public bool Exists(Model.YY_SFLXSQ model)
        {
            // Only SFLEID and USERID are compared, so a row whose ISDEL is set still counts as an
            // existing grant.
            return (int)DbHelperSQL.Query("select count(1) from YY_SFLXSQ where SFLEID=@SFLEID and USERID=@USERID", Parameters(model)).Tables[0].Rows[0][0] > 0;
        }

        public int Add(Model.YY_SFLXSQ model)
        {
            // The batch inserts first and then selects SCOPE_IDENTITY cast to int, so the first
            // table's single cell is the new id; the model's id is bound but not inserted.
            return (int)DbHelperSQL.Query("insert into YY_SFLXSQ(SFLEID,USERID,USERNAME,ISDEL) values(@SFLEID,@USERID,@USERNAME,@ISDEL);select cast(SCOPE_IDENTITY() as int)",
                Parameters(model)).Tables[0].Rows[0][0];
        }

        public bool Update(Model.YY_SFLXSQ model)
        {
            // Every column is overwritten, so the model must carry the current values of fields
            // the caller does not mean to change; false when no row has that id.
            return DbHelperSQL.ExecuteSql("update YY_SFLXSQ set SFLEID=@SFLEID,USERID=@USERID,USERNAME=@USERNAME,ISDEL=@ISDEL where id=@id", Parameters(model)) > 0;
        }

        public bool Delete(int id)
        {
            return DbHelperSQL.ExecuteSql("delete from YY_SFLXSQ where id=@id", new SqlParameter("@id", id)) > 0;
        }

        public Model.YY_SFLXSQ GetModel(int id)
        {
            DataTable dt = DbHelperSQL.Query("select * from YY_SFLXSQ where id=@id", new SqlParameter("@id", id)).Tables[0];
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = dt.Rows[0];
            // id is cast directly, so that column must be a non-null int; a DBNull USERNAME or
            // ISDEL becomes "" because DBNull.ToString gives an empty string.
            return new Model.YY_SFLXSQ
            {
                id = (int)row["id"],
                SFLEID = ListHelper.Int(row["SFLEID"]),
                USERID = ListHelper.Int(row["USERID"]),
                USERNAME = row["USERNAME"].ToString(),
                ISDEL = row["ISDEL"].ToString()
            };
        }

        /// <summary>
        /// 授权的一页：SFLEID 0 为全部收费类型；带收费类型名 SFLXNAME（授权不分公众号，wid 不用）
        /// </summary>
        public DataSet GetWCodeList(int wid, int SFLEID, int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // For SFLEID 3 the fragment is SFLEID=@SFLEID bound to 3; for 0 or less it is empty
            // and only strWhere limits the rows. The derived table is aliased t and exposes a.*
            // plus SFLXNAME, so strWhere and filedOrder may name either.
            return ListHelper.Page("(select a.*,s.SFLXNAME from YY_SFLXSQ a left join YY_SFLX s on s.SFLXID=a.SFLEID) t",
                ListHelper.And(SFLEID > 0 ? "SFLEID=@SFLEID" : "", strWhere), filedOrder, pageSize, pageIndex, out recordCount,
                new SqlParameter("@SFLEID", SFLEID));
        }

        private static SqlParameter[] Parameters(Model.YY_SFLXSQ model)
        {
            // Null strings are sent as "" rather than DBNull; order here does not matter because
            // SqlClient matches parameters by name.
            return new[]
            {
                new SqlParameter("@id", model.id), new SqlParameter("@SFLEID", model.SFLEID), new SqlParameter("@USERID", model.USERID),
                new SqlParameter("@USERNAME", model.USERNAME ?? ""), new SqlParameter("@ISDEL", model.ISDEL ?? "")
            };
        }
    }
}

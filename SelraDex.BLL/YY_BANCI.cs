/*
 * Lists shifts together with their type name, and saves or deletes single shifts by id, using
 * parameterized SQL through DbHelperSQL.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 班次（属于某班次类型）
    /// </summary>
    public class YY_BANCI
    {
        /// <summary>
        /// 班次，带班次类型名 LeixingName
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            // The join is wrapped in derived table t so that strWhere can filter on LeixingName as
            // well as on shift columns.
            return DbHelperSQL.Query("select * from (select b.*,l.LeixingName from YY_BANCI b left join YY_BANCILEIXING l on l.LeixingId=b.BANCILEIXINGID) t"
                + ListHelper.Where(strWhere) + " order by BANCILEIXINGID,BANCIID");
        }

        /// <summary>
        /// BANCIID 为 0 时新增，否则修改
        /// </summary>
        public bool Save(int BANCIID, string BANCINAME, int BANCILEIXINGID)
        {
            // All three parameters go to both statements, and the insert ignores @BANCIID. The
            // result is true when at least one row was affected, so an update of a missing id
            // returns false.
            return DbHelperSQL.ExecuteSql(BANCIID == 0 ? "insert into YY_BANCI(BANCINAME,BANCILEIXINGID) values(@BANCINAME,@BANCILEIXINGID)"
                : "update YY_BANCI set BANCINAME=@BANCINAME,BANCILEIXINGID=@BANCILEIXINGID where BANCIID=@BANCIID",
                new SqlParameter("@BANCIID", BANCIID), new SqlParameter("@BANCINAME", BANCINAME), new SqlParameter("@BANCILEIXINGID", BANCILEIXINGID)) > 0;
        }

        public bool Delete(int BANCIID)
        {
            // Returns false when no row has that id.
            return DbHelperSQL.ExecuteSql("delete from YY_BANCI where BANCIID=@BANCIID", new SqlParameter("@BANCIID", BANCIID)) > 0;
        }
    }
}

/*
 * Lists the doctors of one department within an account, ordered by sort_id then id.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 医生（专家）
    /// </summary>
    public class YY_Person
    {
        /// <summary>
        /// 公众号某科室的医生
        /// </summary>
        public DataTable GetList(int wid, int sskeshi)
        {
            // An unknown department gives an empty table rather than null.
            return DbHelperSQL.Query("select * from YY_Person where wid=@wid and sskeshi=@sskeshi order by sort_id,id",
                new SqlParameter("@wid", wid), new SqlParameter("@sskeshi", sskeshi)).Tables[0];
        }
    }
}

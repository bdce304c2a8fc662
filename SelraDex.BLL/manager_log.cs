/*
 * Appends one administrator action to dt_manager_log and returns the new row's id.
 */
using System;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 管理日志
    /// </summary>
    public class manager_log
    {
        public int Add(int user_id, string user_name, string action_type, string remark)
        {
            // add_time is the web server's local clock at the call, not a database default; null
            // text arguments are stored as "".
            return (int)DbHelperSQL.Query("insert into dt_manager_log(user_id,user_name,action_type,remark,add_time) values(@user_id,@user_name,@action_type,@remark,@add_time);"
                + "select cast(SCOPE_IDENTITY() as int)",
                new SqlParameter("@user_id", user_id), new SqlParameter("@user_name", user_name ?? ""), new SqlParameter("@action_type", action_type ?? ""),
                new SqlParameter("@remark", remark ?? ""), new SqlParameter("@add_time", DateTime.Now)).Tables[0].Rows[0][0];
        }
    }
}

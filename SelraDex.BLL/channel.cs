/*
 * Returns a channel's title from dt_channel by id, or "" when no channel has that id.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 文章频道
    /// </summary>
    public class channel
    {
        public string GetChannelName(int id)
        {
            DataTable dt = DbHelperSQL.Query("select title from dt_channel where id=@id", new SqlParameter("@id", id)).Tables[0];
            return dt.Rows.Count == 0 ? "" : dt.Rows[0]["title"].ToString();
        }
    }
}

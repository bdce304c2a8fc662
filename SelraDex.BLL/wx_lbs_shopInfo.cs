/*
 * Loads a shop location either by id or as the lowest-id shop of a wid; both paths share ToModel,
 * which keeps only xPoint and yPoint and returns null when nothing matches.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 公众号的门店位置（地图坐标）
    /// </summary>
    public class wx_lbs_shopInfo
    {
        public Model.wx_lbs_shopInfo GetModel(int id)
        {
            return ToModel(DbHelperSQL.Query("select * from wx_lbs_shopInfo where id=@id", new SqlParameter("@id", id)));
        }

        /// <summary>
        /// 公众号的（第一个）门店
        /// </summary>
        public Model.wx_lbs_shopInfo GetModelwid(int wid)
        {
            // Ordering by id makes the first shop the one with the lowest id, so repeated calls
            // return the same row.
            return ToModel(DbHelperSQL.Query("select top 1 * from wx_lbs_shopInfo where wid=@wid order by id", new SqlParameter("@wid", wid)));
        }

        private static Model.wx_lbs_shopInfo ToModel(DataSet ds)
        {
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            DataRow row = ds.Tables[0].Rows[0];
            // The coordinates are kept as text exactly as stored.
            return new Model.wx_lbs_shopInfo { xPoint = row["xPoint"].ToString(), yPoint = row["yPoint"].ToString() };
        }
    }
}

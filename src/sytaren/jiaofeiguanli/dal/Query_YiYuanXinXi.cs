using System;
using System.Data;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.jiaofeiguanli.dal
{
    /// <summary>
    /// 住院预交金的微信收款（YY_JZKCZ：在线 flag 2、柜台刷卡 flag 7、flag 8）
    /// </summary>
    public class Query_YiYuanXinXi
    {
        public DataSet GetZYList(int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            string where = " where flag in ('2','7','8')" + (string.IsNullOrWhiteSpace(strWhere) ? "" : " and " + strWhere);
            DataSet ds = DbHelperSQL.Query("select count(1) from YY_JZKCZ" + where
                + ";select * from (select row_number() over(order by " + filedOrder + ") as row_id,* from YY_JZKCZ" + where + ") p"
                + " where row_id between " + ((pageIndex - 1) * pageSize + 1) + " and " + pageIndex * pageSize + " order by row_id");
            recordCount = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            ds.Tables.RemoveAt(0);
            return ds;
        }
    }
}

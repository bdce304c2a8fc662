/*
 * Reads rows of wx_ucard_users from the site database, filtered by the text that ListHelper.Where
 * builds from strWhere.
 */
using System.Data;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 会员卡用户
    /// </summary>
    public class wx_ucard_users
    {
        public DataSet GetList(string strWhere)
        {
            return DbHelperSQL.Query("select * from wx_ucard_users" + ListHelper.Where(strWhere));
        }
    }
}

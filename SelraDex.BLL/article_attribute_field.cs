/*
 * Lists the extension fields defined for a channel in dt_article_attribute_field.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 频道的文章扩展字段
    /// </summary>
    public class article_attribute_field
    {
        public DataSet GetList(int channel_id, string strWhere)
        {
            // channel_id is always a filter and strWhere is added to it; ordering by sort_id then
            // id keeps the order stable when sort_id values tie.
            return DbHelperSQL.Query("select * from dt_article_attribute_field" + ListHelper.Where(ListHelper.And("channel_id=@channel_id", strWhere)) + " order by sort_id,id",
                new SqlParameter("@channel_id", channel_id));
        }
    }
}

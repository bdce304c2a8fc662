/*
 * Writes and reads rows of the wx_response_BaseData table in the site database through
 * DbHelperSQL. Add and Update share one parameter builder, so both send the same column values and
 * turn null strings into empty strings. Add ignores the @id parameter, and Update uses it only in
 * its where clause. GetList and GetDistinctList append the filter text that ListHelper.Where
 * builds from strWhere to a fixed select.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 公众号收到的消息与事件（关注事件 requestContent='subscribe'，extStr 存昵称）
    /// </summary>
    public class wx_response_BaseData
    {
        public int Add(Model.wx_response_BaseData model)
        {
            // The batch inserts the row and then selects SCOPE_IDENTITY cast to int, so the first
            // cell of the first table is the new row's id. The C# cast to int depends on that SQL
            // cast.
            return (int)DbHelperSQL.Query("insert into wx_response_BaseData(wid,wx_openid,requestType,requestContent,responseType,reponseContent,createDate,createTime,"
                + "rType,remark,flag,extInt,extStr,extStr2,extStr3,wx_xmlContent) values(@wid,@wx_openid,@requestType,@requestContent,@responseType,@reponseContent,"
                + "@createDate,@createTime,@rType,@remark,@flag,@extInt,@extStr,@extStr2,@extStr3,@wx_xmlContent);select cast(SCOPE_IDENTITY() as int)",
                Parameters(model)).Tables[0].Rows[0][0];
        }

        public bool Update(Model.wx_response_BaseData model)
        {
            // Overwrites every column except id in the row whose id matches model.id. It returns
            // true when at least one row changed and false when no row has that id.
            return DbHelperSQL.ExecuteSql("update wx_response_BaseData set wid=@wid,wx_openid=@wx_openid,requestType=@requestType,requestContent=@requestContent,"
                + "responseType=@responseType,reponseContent=@reponseContent,createDate=@createDate,createTime=@createTime,rType=@rType,remark=@remark,flag=@flag,"
                + "extInt=@extInt,extStr=@extStr,extStr2=@extStr2,extStr3=@extStr3,wx_xmlContent=@wx_xmlContent where id=@id", Parameters(model)) > 0;
        }

        public DataSet GetList(string strWhere)
        {
            return DbHelperSQL.Query("select * from wx_response_BaseData" + ListHelper.Where(strWhere));
        }

        /// <summary>
        /// 不重复的 wx_openid
        /// </summary>
        public DataSet GetDistinctList(string strWhere)
        {
            // Returns only the wx_openid column, with each value once even when the same openid
            // has many rows.
            return DbHelperSQL.Query("select distinct wx_openid from wx_response_BaseData" + ListHelper.Where(strWhere));
        }

        /// <summary>
        /// String fields that are null become empty strings, so these columns never receive null.
        /// Fields written without ?? are passed as they are.
        /// </summary>
        private static SqlParameter[] Parameters(Model.wx_response_BaseData model)
        {
            return new[]
            {
                new SqlParameter("@id", model.id), new SqlParameter("@wid", model.wid), new SqlParameter("@wx_openid", model.wx_openid ?? ""),
                new SqlParameter("@requestType", model.requestType ?? ""), new SqlParameter("@requestContent", model.requestContent ?? ""),
                new SqlParameter("@responseType", model.responseType ?? ""), new SqlParameter("@reponseContent", model.reponseContent ?? ""),
                new SqlParameter("@createDate", model.createDate), new SqlParameter("@createTime", model.createTime ?? ""), new SqlParameter("@rType", model.rType ?? ""),
                new SqlParameter("@remark", model.remark ?? ""), new SqlParameter("@flag", model.flag), new SqlParameter("@extInt", model.extInt),
                new SqlParameter("@extStr", model.extStr ?? ""), new SqlParameter("@extStr2", model.extStr2 ?? ""), new SqlParameter("@extStr3", model.extStr3 ?? ""),
                new SqlParameter("@wx_xmlContent", model.wx_xmlContent ?? "")
            };
        }
    }
}

/*
 * Adds and lists an account's followers, resets every follower's follow flag, and pages through
 * one account's followers. The list can be filtered by a department code held in the
 * comma-terminated ssks list.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 公众号的关注者（ssks 为其就诊过的 HIS 科室编码，以逗号结尾逐个相连）
    /// </summary>
    public class YY_FSRYLIST
    {
        public int Add(Model.YY_FSRYLIST model)
        {
            // The insert and SCOPE_IDENTITY run in one batch, so the returned int is the identity
            // created by this insert.
            return (int)DbHelperSQL.Query("insert into YY_FSRYLIST(wid,openid,nickname,realname,lxdh,ssks,isguanzhu) values(@wid,@openid,@nickname,@realname,@lxdh,@ssks,@isguanzhu);"
                + "select cast(SCOPE_IDENTITY() as int)",
                new SqlParameter("@wid", model.wid), new SqlParameter("@openid", model.openid ?? ""), new SqlParameter("@nickname", model.nickname ?? ""),
                new SqlParameter("@realname", model.realname ?? ""), new SqlParameter("@lxdh", model.lxdh ?? ""), new SqlParameter("@ssks", model.ssks ?? ""),
                new SqlParameter("@isguanzhu", model.isguanzhu ?? "")).Tables[0].Rows[0][0];
        }

        public DataSet GetAllList()
        {
            return DbHelperSQL.Query("select * from YY_FSRYLIST");
        }

        /// <summary>
        /// 同步关注者之前，先都记为未关注
        /// </summary>
        public void UpdateIsguanzhu()
        {
            // There is no where clause, so the flag is reset for followers of every account, not
            // only one wid.
            DbHelperSQL.ExecuteSql("update YY_FSRYLIST set isguanzhu='0'");
        }

        /// <summary>
        /// 公众号关注者的一页：ssks 为 HIS 科室编码（空则不限），strWhere 以 " and" 起头
        /// </summary>
        public DataSet GetWCodeList(int wid, string ssks, int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // The code is wrapped as %code,% because each code in ssks ends with a comma, so 12
            // matches "3,12,". @ssks is always sent even when the condition is left out.
            return ListHelper.Page("YY_FSRYLIST", "wid=@wid" + (string.IsNullOrEmpty(ssks) ? "" : " and ssks like @ssks") + strWhere, filedOrder, pageSize, pageIndex, out recordCount,
                new SqlParameter("@wid", wid), new SqlParameter("@ssks", "%" + ssks + ",%"));
        }
    }
}

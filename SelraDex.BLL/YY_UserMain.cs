/*
 * Checks for and registers users in YY_UserMain, keyed by openid, with every value bound as a
 * named parameter.
 */
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 微信用户（注册后 isguanzhu='1'）
    /// </summary>
    public class YY_UserMain
    {
        public bool Exists(string openid)
        {
            // count(1) returns a single row holding 0 when the openid is absent, and any number of
            // matching rows counts as existing.
            return (int)DbHelperSQL.Query("select count(1) from YY_UserMain where openid=@openid", new SqlParameter("@openid", openid)).Tables[0].Rows[0][0] > 0;
        }

        public int Add(Model.YY_UserMain model)
        {
            // Add does not call Exists, so two calls with one openid insert two rows unless the
            // table itself rejects it; the result is the new identity.
            return (int)DbHelperSQL.Query("insert into YY_UserMain(wid,openid,nicheng,sex,xingming,yytel,createtime,isguanzhu)"
                + " values(@wid,@openid,@nicheng,@sex,@xingming,@yytel,@createtime,@isguanzhu);select cast(SCOPE_IDENTITY() as int)",
                new SqlParameter("@wid", model.wid), new SqlParameter("@openid", model.openid ?? ""), new SqlParameter("@nicheng", model.nicheng ?? ""),
                new SqlParameter("@sex", model.sex ?? ""), new SqlParameter("@xingming", model.xingming ?? ""), new SqlParameter("@yytel", model.yytel ?? ""),
                new SqlParameter("@createtime", model.createtime ?? ""), new SqlParameter("@isguanzhu", model.isguanzhu ?? "")).Tables[0].Rows[0][0];
        }
    }
}

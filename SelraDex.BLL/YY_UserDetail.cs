/*
 * Inserts, updates and lists YY_UserDetail rows; Add and Update share one parameter builder, and
 * GetList appends a caller-written condition through ListHelper.Where.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 微信用户绑定的就诊人与卡（isdel '1' 为已解绑）
    /// </summary>
    public class YY_UserDetail
    {
        public int Add(Model.YY_UserDetail model)
        {
            // The SCOPE_IDENTITY select in the same batch makes the first cell of the result the
            // new row's id.
            return (int)DbHelperSQL.Query("insert into YY_UserDetail(mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel)"
                + " values(@mainid,@relation,@cardtype,@cardno,@cardname,@sfzno,@lxdh,@lxdz,@isdel);select cast(SCOPE_IDENTITY() as int)", Parameters(model)).Tables[0].Rows[0][0];
        }

        public bool Update(Model.YY_UserDetail model)
        {
            // All nine columns are rewritten by id, so changing only isdel still needs the other
            // fields filled in the model; false when no row matched.
            return DbHelperSQL.ExecuteSql("update YY_UserDetail set mainid=@mainid,relation=@relation,cardtype=@cardtype,cardno=@cardno,cardname=@cardname,"
                + "sfzno=@sfzno,lxdh=@lxdh,lxdz=@lxdz,isdel=@isdel where id=@id", Parameters(model)) > 0;
        }

        public DataSet GetList(string strWhere)
        {
            // strWhere goes into the statement as SQL text and no parameters are passed, so any
            // values in it must already be written as SQL literals.
            return DbHelperSQL.Query("select * from YY_UserDetail" + ListHelper.Where(strWhere));
        }

        private static SqlParameter[] Parameters(Model.YY_UserDetail model)
        {
            // Null strings are stored as ""; @id is also bound for Add, whose insert does not name
            // it.
            return new[]
            {
                new SqlParameter("@id", model.id), new SqlParameter("@mainid", model.mainid), new SqlParameter("@relation", model.relation ?? ""),
                new SqlParameter("@cardtype", model.cardtype ?? ""), new SqlParameter("@cardno", model.cardno ?? ""), new SqlParameter("@cardname", model.cardname ?? ""),
                new SqlParameter("@sfzno", model.sfzno ?? ""), new SqlParameter("@lxdh", model.lxdh ?? ""), new SqlParameter("@lxdz", model.lxdz ?? ""),
                new SqlParameter("@isdel", model.isdel ?? "")
            };
        }
    }
}

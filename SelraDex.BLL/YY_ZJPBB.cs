/*
 * Creates, reads, updates and deletes YY_ZJPBB schedule rows. Exists checks either an id or the
 * wid, keshiid, zhuanjiaid and riqi combination, and Add and Update share Parameters. GetModel
 * returns null for an unknown id, and GetWCodeList pages a derived table joining department and
 * expert names. Its recordCount is declared ref but passed on as out, so the incoming value is
 * ignored and overwritten.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 专家排班：专家在星期几（riqi 1-7）于某科室出诊
    /// </summary>
    public class YY_ZJPBB
    {
        public bool Exists(int id)
        {
            // count(1) always returns one row, holding 0 when the id is absent.
            return (int)DbHelperSQL.Query("select count(1) from YY_ZJPBB where id=@id", new SqlParameter("@id", id)).Tables[0].Rows[0][0] > 0;
        }

        /// <summary>
        /// 该专家该日在该科室是否已排
        /// </summary>
        public bool Exists(Model.YY_ZJPBB model)
        {
            // The model's id is not compared, so while editing a row whose four values are
            // unchanged the row matches itself and this returns true.
            return (int)DbHelperSQL.Query("select count(1) from YY_ZJPBB where wid=@wid and keshiid=@keshiid and zhuanjiaid=@zhuanjiaid and riqi=@riqi",
                Parameters(model)).Tables[0].Rows[0][0] > 0;
        }

        public bool Add(Model.YY_ZJPBB model)
        {
            // add_time comes from the model, not from the database clock.
            return DbHelperSQL.ExecuteSql("insert into YY_ZJPBB(wid,keshiid,zhuanjiaid,riqi,add_time) values(@wid,@keshiid,@zhuanjiaid,@riqi,@add_time)", Parameters(model)) > 0;
        }

        public bool Update(Model.YY_ZJPBB model)
        {
            // All five columns are overwritten by id; false when no row has it.
            return DbHelperSQL.ExecuteSql("update YY_ZJPBB set wid=@wid,keshiid=@keshiid,zhuanjiaid=@zhuanjiaid,riqi=@riqi,add_time=@add_time where id=@id", Parameters(model)) > 0;
        }

        public bool Delete(int id)
        {
            return DbHelperSQL.ExecuteSql("delete from YY_ZJPBB where id=@id", new SqlParameter("@id", id)) > 0;
        }

        public Model.YY_ZJPBB GetModel(int id)
        {
            DataTable dt = DbHelperSQL.Query("select * from YY_ZJPBB where id=@id", new SqlParameter("@id", id)).Tables[0];
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = dt.Rows[0];
            // id is cast directly, so that column must be a non-null int; the other numeric
            // columns go through ListHelper.Int.
            return new Model.YY_ZJPBB
            {
                id = (int)row["id"],
                wid = ListHelper.Int(row["wid"]),
                keshiid = ListHelper.Int(row["keshiid"]),
                zhuanjiaid = ListHelper.Int(row["zhuanjiaid"]),
                riqi = ListHelper.Int(row["riqi"]),
                add_time = row["add_time"].ToString()
            };
        }

        /// <summary>
        /// 公众号专家排班的一页：keshiid 0 为全部科室；带科室名 ksmc、专家名 zjname
        /// </summary>
        public DataSet GetWCodeList(int wid, int keshiid, int pageSize, int pageIndex, string strWhere, string filedOrder, ref int recordCount)
        {
            // wid is always applied, unlike keshiid, which drops out when 0 or less; both
            // parameters are still bound.
            return ListHelper.Page("(select a.*,k.ksmc,p.zjname from YY_ZJPBB a left join YY_KSGL k on k.id=a.keshiid left join YY_Person p on p.id=a.zhuanjiaid) t",
                ListHelper.And("wid=@wid", keshiid > 0 ? "keshiid=@keshiid" : "", strWhere), filedOrder, pageSize, pageIndex, out recordCount,
                new SqlParameter("@wid", wid), new SqlParameter("@keshiid", keshiid));
        }

        private static SqlParameter[] Parameters(Model.YY_ZJPBB model)
        {
            // Only add_time can be null here and it becomes ""; the int fields are bound as they
            // are.
            return new[]
            {
                new SqlParameter("@id", model.id), new SqlParameter("@wid", model.wid), new SqlParameter("@keshiid", model.keshiid),
                new SqlParameter("@zhuanjiaid", model.zhuanjiaid), new SqlParameter("@riqi", model.riqi), new SqlParameter("@add_time", model.add_time ?? "")
            };
        }
    }
}

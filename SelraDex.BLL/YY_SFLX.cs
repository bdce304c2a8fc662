/*
 * Fee type CRUD, a single-field update, and three lists: the whole tree under a parent, only
 * enabled types as a tree, and the flat set granted to one admin through YY_SFLXSQ. The tree lists
 * sort by SORT_ID,SFLXID before ListHelper.Tree, so siblings come out in that order.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 收费类型（PARENTID 0 为一级，CLASS_LAYER 为层级）
    /// </summary>
    public class YY_SFLX
    {
        public bool Exists(int SFLXID)
        {
            // The direct int cast relies on count(1) coming back as an SQL int.
            return (int)DbHelperSQL.Query("select count(1) from YY_SFLX where SFLXID=@SFLXID", new SqlParameter("@SFLXID", SFLXID)).Tables[0].Rows[0][0] > 0;
        }

        /// <summary>
        /// 新增收费类型，返回新 SFLXID（层级由页面随后写入）
        /// </summary>
        public int Add(Model.YY_SFLX model)
        {
            // CLASS_LAYER is not set here. SCOPE_IDENTITY in the same batch returns this insert's
            // id.
            return (int)DbHelperSQL.Query("insert into YY_SFLX(SFLXNAME,PARENTID,SORT_ID,ISDEL,REMARK) values(@SFLXNAME,@PARENTID,@SORT_ID,@ISDEL,@REMARK);"
                + "select cast(SCOPE_IDENTITY() as int)", Parameters(model)).Tables[0].Rows[0][0];
        }

        public bool Update(Model.YY_SFLX model)
        {
            // CLASS_LAYER is left unchanged even when PARENTID changes.
            return DbHelperSQL.ExecuteSql("update YY_SFLX set SFLXNAME=@SFLXNAME,PARENTID=@PARENTID,SORT_ID=@SORT_ID,ISDEL=@ISDEL,REMARK=@REMARK where SFLXID=@SFLXID", Parameters(model)) > 0;
        }

        /// <summary>
        /// 改一个字段，如 "SORT_ID=5"
        /// </summary>
        public void UpdateField(int SFLXID, string strValue)
        {
            // strValue is inserted verbatim as the set clause, so it must be a complete
            // column=value assignment; the affected-row count is discarded.
            DbHelperSQL.ExecuteSql("update YY_SFLX set " + strValue + " where SFLXID=@SFLXID", new SqlParameter("@SFLXID", SFLXID));
        }

        public bool Delete(int SFLXID)
        {
            // Returns false when no row has that id.
            return DbHelperSQL.ExecuteSql("delete from YY_SFLX where SFLXID=@SFLXID", new SqlParameter("@SFLXID", SFLXID)) > 0;
        }

        public Model.YY_SFLX GetModel(int SFLXID)
        {
            DataTable dt = DbHelperSQL.Query("select * from YY_SFLX where SFLXID=@SFLXID", new SqlParameter("@SFLXID", SFLXID)).Tables[0];
            if (dt.Rows.Count == 0)
            {
                // A missing id yields null, so callers must check the result.
                return null;
            }
            DataRow row = dt.Rows[0];
            // SFLXID is cast directly; PARENTID and SORT_ID become 0 when null.
            return new Model.YY_SFLX
            {
                SFLXID = (int)row["SFLXID"],
                SFLXNAME = row["SFLXNAME"].ToString(),
                PARENTID = ListHelper.Int(row["PARENTID"]),
                SORT_ID = ListHelper.Int(row["SORT_ID"]),
                ISDEL = row["ISDEL"].ToString(),
                REMARK = row["REMARK"].ToString()
            };
        }

        /// <summary>
        /// PARENTID 之下的全部收费类型，按上下级排好（同级按 SORT_ID）
        /// </summary>
        public DataTable GetList2(int PARENTID)
        {
            // Includes disabled types as well as enabled ones.
            return ListHelper.Tree(DbHelperSQL.Query("select * from YY_SFLX order by SORT_ID,SFLXID").Tables[0], "SFLXID", "PARENTID", PARENTID);
        }

        /// <summary>
        /// PARENTID 之下可用（ISDEL='0'）的收费类型，按上下级排好
        /// </summary>
        public DataTable GetList3(int PARENTID)
        {
            // A disabled parent cuts off its whole subtree, enabled children included, because
            // Tree only descends from rows it keeps.
            return ListHelper.Tree(DbHelperSQL.Query("select * from YY_SFLX where ISDEL='0' order by SORT_ID,SFLXID").Tables[0], "SFLXID", "PARENTID", PARENTID);
        }

        /// <summary>
        /// 授权给该管理员（USERID）的可用收费类型
        /// </summary>
        public DataTable GetList4(string USERID)
        {
            // Both the type and its grant must have ISDEL '0'. The result is flat, not
            // tree-ordered.
            return DbHelperSQL.Query("select * from YY_SFLX where ISDEL='0' and SFLXID in (select SFLEID from YY_SFLXSQ where USERID=@USERID and ISDEL='0') order by SORT_ID,SFLXID",
                new SqlParameter("@USERID", USERID)).Tables[0];
        }

        private static SqlParameter[] Parameters(Model.YY_SFLX model)
        {
            // Null strings become "" so no parameter is sent as not supplied.
            return new[]
            {
                new SqlParameter("@SFLXID", model.SFLXID), new SqlParameter("@SFLXNAME", model.SFLXNAME ?? ""), new SqlParameter("@PARENTID", model.PARENTID),
                new SqlParameter("@SORT_ID", model.SORT_ID), new SqlParameter("@ISDEL", model.ISDEL ?? ""), new SqlParameter("@REMARK", model.REMARK ?? "")
            };
        }
    }
}

/*
 * Creates, reads, updates and deletes wx_requestRuleContent rows, and lists them either unpaged
 * with a raw condition or paged through ListHelper.Page. Add and Update share Parameters. seq is
 * the one value kept nullable end to end: GetModel maps DBNull to null and Parameters maps null
 * back to DBNull, whereas null text becomes "". A DBNull createDate is read as DateTime.MinValue.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 关键词回复规则（rId）下的图文：标题 rContent、摘要 rContent2、正文文章链接 detailUrl（…aid=文章 id）
    /// </summary>
    public class wx_requestRuleContent
    {
        public bool Exists(int id)
        {
            // count(1) always returns one row, holding 0 when the id is absent.
            return (int)DbHelperSQL.Query("select count(1) from wx_requestRuleContent where id=@id", new SqlParameter("@id", id)).Tables[0].Rows[0][0] > 0;
        }

        public int Add(Model.wx_requestRuleContent model)
        {
            // The select after the insert makes the first cell the new identity; the model's id is
            // bound but not inserted.
            return (int)DbHelperSQL.Query("insert into wx_requestRuleContent(rId,uId,rContent,rContent2,picUrl,detailUrl,seq,remark,createDate,extInt,extStr,extstr3)"
                + " values(@rId,@uId,@rContent,@rContent2,@picUrl,@detailUrl,@seq,@remark,@createDate,@extInt,@extStr,@extstr3);select cast(SCOPE_IDENTITY() as int)",
                Parameters(model)).Tables[0].Rows[0][0];
        }

        public bool Update(Model.wx_requestRuleContent model)
        {
            // All twelve columns are overwritten by id, so the model must carry current values for
            // fields left unchanged; false when no row matched.
            return DbHelperSQL.ExecuteSql("update wx_requestRuleContent set rId=@rId,uId=@uId,rContent=@rContent,rContent2=@rContent2,picUrl=@picUrl,detailUrl=@detailUrl,"
                + "seq=@seq,remark=@remark,createDate=@createDate,extInt=@extInt,extStr=@extStr,extstr3=@extstr3 where id=@id", Parameters(model)) > 0;
        }

        public bool Delete(int id)
        {
            // False when no row has that id.
            return DbHelperSQL.ExecuteSql("delete from wx_requestRuleContent where id=@id", new SqlParameter("@id", id)) > 0;
        }

        public Model.wx_requestRuleContent GetModel(int id)
        {
            DataTable dt = DbHelperSQL.Query("select * from wx_requestRuleContent where id=@id", new SqlParameter("@id", id)).Tables[0];
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = dt.Rows[0];
            // id is cast directly and must be a non-null int; a DBNull seq stays null instead of
            // becoming a number, and a DBNull createDate becomes DateTime.MinValue.
            return new Model.wx_requestRuleContent
            {
                id = (int)row["id"],
                rId = ListHelper.Int(row["rId"]),
                uId = ListHelper.Int(row["uId"]),
                rContent = row["rContent"].ToString(),
                rContent2 = row["rContent2"].ToString(),
                picUrl = row["picUrl"].ToString(),
                detailUrl = row["detailUrl"].ToString(),
                seq = row["seq"] == DBNull.Value ? (int?)null : ListHelper.Int(row["seq"]),
                remark = row["remark"].ToString(),
                createDate = row["createDate"] == DBNull.Value ? DateTime.MinValue : (DateTime)row["createDate"],
                extInt = ListHelper.Int(row["extInt"]),
                extStr = row["extStr"].ToString(),
                extstr3 = row["extstr3"].ToString()
            };
        }

        /// <summary>
        /// strWhere 可带 order by（如 "rId=12order by seq asc"）
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            // No ORDER BY is added here, so rows come back in no defined order unless strWhere
            // supplies one.
            return DbHelperSQL.Query("select * from wx_requestRuleContent" + ListHelper.Where(strWhere));
        }

        public DataSet GetList(int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // No parameters are passed, so any values in strWhere must be written as SQL literals.
            return ListHelper.Page("wx_requestRuleContent", strWhere, filedOrder, pageSize, pageIndex, out recordCount);
        }

        private static SqlParameter[] Parameters(Model.wx_requestRuleContent model)
        {
            // The (object) cast lets ?? choose DBNull.Value for a null seq, since int? and DBNull
            // have no common type without it.
            return new[]
            {
                new SqlParameter("@id", model.id), new SqlParameter("@rId", model.rId), new SqlParameter("@uId", model.uId),
                new SqlParameter("@rContent", model.rContent ?? ""), new SqlParameter("@rContent2", model.rContent2 ?? ""), new SqlParameter("@picUrl", model.picUrl ?? ""),
                new SqlParameter("@detailUrl", model.detailUrl ?? ""), new SqlParameter("@seq", (object)model.seq ?? DBNull.Value), new SqlParameter("@remark", model.remark ?? ""),
                new SqlParameter("@createDate", model.createDate), new SqlParameter("@extInt", model.extInt), new SqlParameter("@extStr", model.extStr ?? ""),
                new SqlParameter("@extstr3", model.extstr3 ?? "")
            };
        }
    }
}

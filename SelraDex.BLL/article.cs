/*
 * Stores dt_article rows. Add returns the new identity and always writes is_lock as 0; Update
 * rewrites every other column by id, and UpdateField applies a caller-written SET clause. GetModel
 * maps one row to Model.article with an empty fields dictionary, and GetWCodeList pages by wid,
 * channel and category together. GetMaxId reads the largest id separately through
 * DbHelperSQL.GetMaxID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 文章（图文消息的正文、单页、通知公告）
    /// </summary>
    public class article
    {
        /// <summary>
        /// 下一个 id（最大 id 加一）：新增之后减一即刚加的文章
        /// </summary>
        public int GetMaxId()
        {
            // The value is read when called, so inserts made by others between Add and this call
            // change what it returns.
            return DbHelperSQL.GetMaxID("id", "dt_article");
        }

        public int Add(Model.article model)
        {
            // is_lock is the literal 0 rather than a model value; the bound @id is not named by
            // the insert, and the trailing select makes the new identity the first cell.
            return (int)DbHelperSQL.Query("insert into dt_article(wid,channel_id,category_id,call_index,title,link_url,img_url,zhaiyao,content,sort_id,status,"
                + "is_msg,is_top,is_red,is_hot,is_slide,is_sys,is_lock,user_name,add_time) values(@wid,@channel_id,@category_id,@call_index,@title,@link_url,@img_url,"
                + "@zhaiyao,@content,@sort_id,@status,@is_msg,@is_top,@is_red,@is_hot,@is_slide,@is_sys,0,@user_name,@add_time);select cast(SCOPE_IDENTITY() as int)",
                Parameters(model)).Tables[0].Rows[0][0];
        }

        public bool Update(Model.article model)
        {
            // is_lock is not in the SET list, so an update keeps the stored lock flag, while
            // add_time is replaced with the model's value.
            return DbHelperSQL.ExecuteSql("update dt_article set wid=@wid,channel_id=@channel_id,category_id=@category_id,call_index=@call_index,title=@title,link_url=@link_url,"
                + "img_url=@img_url,zhaiyao=@zhaiyao,content=@content,sort_id=@sort_id,status=@status,is_msg=@is_msg,is_top=@is_top,is_red=@is_red,is_hot=@is_hot,"
                + "is_slide=@is_slide,is_sys=@is_sys,user_name=@user_name,add_time=@add_time where id=@id", Parameters(model)) > 0;
        }

        /// <summary>
        /// 改字段，如 "is_hot=1"
        /// </summary>
        public void UpdateField(int id, string strValue)
        {
            // strValue becomes the whole SET clause, so several comma-separated assignments work
            // the same way; nothing is returned, so an unknown id goes unnoticed.
            DbHelperSQL.ExecuteSql("update dt_article set " + strValue + " where id=@id", new SqlParameter("@id", id));
        }

        public bool Delete(int id)
        {
            // False when no row has that id.
            return DbHelperSQL.ExecuteSql("delete from dt_article where id=@id", new SqlParameter("@id", id)) > 0;
        }

        public Model.article GetModel(int id)
        {
            DataTable dt = DbHelperSQL.Query("select * from dt_article where id=@id", new SqlParameter("@id", id)).Tables[0];
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = dt.Rows[0];
            // A DBNull add_time becomes DateTime.MinValue; fields starts empty and nothing here
            // loads extension values into it.
            return new Model.article
            {
                id = (int)row["id"],
                wid = ListHelper.Int(row["wid"]),
                channel_id = ListHelper.Int(row["channel_id"]),
                category_id = ListHelper.Int(row["category_id"]),
                call_index = row["call_index"].ToString(),
                title = row["title"].ToString(),
                link_url = row["link_url"].ToString(),
                img_url = row["img_url"].ToString(),
                zhaiyao = row["zhaiyao"].ToString(),
                content = row["content"].ToString(),
                sort_id = ListHelper.Int(row["sort_id"]),
                status = ListHelper.Int(row["status"]),
                is_msg = ListHelper.Int(row["is_msg"]),
                is_top = ListHelper.Int(row["is_top"]),
                is_red = ListHelper.Int(row["is_red"]),
                is_hot = ListHelper.Int(row["is_hot"]),
                is_slide = ListHelper.Int(row["is_slide"]),
                is_sys = ListHelper.Int(row["is_sys"]),
                user_name = row["user_name"].ToString(),
                add_time = row["add_time"] == DBNull.Value ? DateTime.MinValue : (DateTime)row["add_time"],
                fields = new Dictionary<string, string>()
            };
        }

        /// <summary>
        /// 公众号某频道某类别文章的一页
        /// </summary>
        public DataSet GetWCodeList(int wid, int channel_id, int category_id, int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // All three filters always apply, so passing 0 for channel or category matches only
            // rows stored with 0, not every channel or category.
            return ListHelper.Page("dt_article", ListHelper.And("wid=@wid and channel_id=@channel_id and category_id=@category_id", strWhere), filedOrder, pageSize, pageIndex,
                out recordCount, new SqlParameter("@wid", wid), new SqlParameter("@channel_id", channel_id), new SqlParameter("@category_id", category_id));
        }

        private static SqlParameter[] Parameters(Model.article model)
        {
            // Text nulls become ""; add_time is bound as a DateTime, not as text.
            return new[]
            {
                new SqlParameter("@id", model.id), new SqlParameter("@wid", model.wid), new SqlParameter("@channel_id", model.channel_id),
                new SqlParameter("@category_id", model.category_id), new SqlParameter("@call_index", model.call_index ?? ""), new SqlParameter("@title", model.title ?? ""),
                new SqlParameter("@link_url", model.link_url ?? ""), new SqlParameter("@img_url", model.img_url ?? ""), new SqlParameter("@zhaiyao", model.zhaiyao ?? ""),
                new SqlParameter("@content", model.content ?? ""), new SqlParameter("@sort_id", model.sort_id), new SqlParameter("@status", model.status),
                new SqlParameter("@is_msg", model.is_msg), new SqlParameter("@is_top", model.is_top), new SqlParameter("@is_red", model.is_red),
                new SqlParameter("@is_hot", model.is_hot), new SqlParameter("@is_slide", model.is_slide), new SqlParameter("@is_sys", model.is_sys),
                new SqlParameter("@user_name", model.user_name ?? ""), new SqlParameter("@add_time", model.add_time)
            };
        }
    }
}

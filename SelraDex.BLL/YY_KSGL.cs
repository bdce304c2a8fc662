/*
 * Department CRUD plus paging and deleting of consultations. Add and Update derive class_layer in
 * SQL from the parent's layer. GetList loads all of an account's departments and hands them to
 * ListHelper.Tree. Parameters gives both writes one shared parameter set, and the consultation
 * list joins wx_Question to YY_KSGL through questiontype.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 科室（parentid 0 为一级，class_layer 为层级）；另管咨询（wx_Question，questiontype 为科室 id）
    /// </summary>
    public partial class YY_KSGL
    {
        public bool Exists(int id)
        {
            // The direct int cast relies on count(1) coming back as an SQL int.
            return (int)DbHelperSQL.Query("select count(1) from YY_KSGL where id=@id", new SqlParameter("@id", id)).Tables[0].Rows[0][0] > 0;
        }

        /// <summary>
        /// 新增科室，层级为上级的层级加一，返回新 id
        /// </summary>
        public int Add(Model.YY_KSGL model)
        {
            // insert…select computes the layer in the same statement: a parent at layer 2 gives 3,
            // and parentid 0 or a missing parent gives 1 through isnull. SCOPE_IDENTITY in the
            // same batch returns this insert's id.
            return (int)DbHelperSQL.Query("insert into YY_KSGL(wid,ksmc,kslogo,kslogo1,kslogo2,kscontent,parentid,isdel,sort_id,class_layer,kswz,bclx)"
                + " select @wid,@ksmc,@kslogo,@kslogo1,@kslogo2,@kscontent,@parentid,@isdel,@sort_id,isnull((select class_layer+1 from YY_KSGL where id=@parentid),1),@kswz,@bclx;"
                + "select cast(SCOPE_IDENTITY() as int)", Parameters(model)).Tables[0].Rows[0][0];
        }

        public bool Update(Model.YY_KSGL model)
        {
            // The layer is recomputed from the new parentid, but only this row is updated, so the
            // moved department's children keep their old class_layer.
            return DbHelperSQL.ExecuteSql("update YY_KSGL set wid=@wid,ksmc=@ksmc,kslogo=@kslogo,kslogo1=@kslogo1,kslogo2=@kslogo2,kscontent=@kscontent,parentid=@parentid,isdel=@isdel,"
                + "sort_id=@sort_id,class_layer=isnull((select class_layer+1 from YY_KSGL where id=@parentid),1),kswz=@kswz,bclx=@bclx where id=@id", Parameters(model)) > 0;
        }

        public Model.YY_KSGL GetModel(int id)
        {
            DataTable dt = DbHelperSQL.Query("select * from YY_KSGL where id=@id", new SqlParameter("@id", id)).Tables[0];
            if (dt.Rows.Count == 0)
            {
                // A missing id yields null, so callers must check the result.
                return null;
            }
            DataRow row = dt.Rows[0];
            // id is cast directly; nullable ints go through ListHelper.Int and become 0, and text
            // columns become "" through ToString.
            return new Model.YY_KSGL
            {
                id = (int)row["id"],
                wid = ListHelper.Int(row["wid"]),
                ksmc = row["ksmc"].ToString(),
                kslogo = row["kslogo"].ToString(),
                kslogo1 = row["kslogo1"].ToString(),
                kslogo2 = row["kslogo2"].ToString(),
                kscontent = row["kscontent"].ToString(),
                parentid = ListHelper.Int(row["parentid"]),
                isdel = row["isdel"].ToString(),
                sort_id = ListHelper.Int(row["sort_id"]),
                kswz = row["kswz"].ToString(),
                bclx = row["bclx"].ToString()
            };
        }

        /// <summary>
        /// 公众号的全部科室，按上下级排好
        /// </summary>
        public DataTable GetList(int wid)
        {
            // Starts at parent 0, so the whole tree from the top level is returned.
            return GetList(wid, 0);
        }

        /// <summary>
        /// 公众号在 parentid 之下的科室，按上下级排好（同级按 sort_id）
        /// </summary>
        public DataTable GetList(int wid, int parentid)
        {
            // Ordering by sort_id,id before Tree fixes sibling order, because Tree keeps input
            // order among siblings. Departments not reachable from parentid are left out.
            DataTable all = DbHelperSQL.Query("select * from YY_KSGL where wid=@wid order by sort_id,id", new SqlParameter("@wid", wid)).Tables[0];
            return ListHelper.Tree(all, "id", "parentid", parentid);
        }

        /// <summary>
        /// 咨询列表的一页：ssks 为科室 id、sslb 为回复状态（空则不限），strWhere 以 " and" 起头；带科室名 ksmc
        /// </summary>
        public DataSet GetWCodeList(int wid, string ssks, string sslb, int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // The derived table lets filters and filedOrder use ksmc. All three parameters are
            // always sent, even when their conditions are omitted.
            return ListHelper.Page("(select q.*,k.ksmc from wx_Question q left join YY_KSGL k on k.id=q.questiontype) t",
                "wid=@wid" + (string.IsNullOrEmpty(ssks) ? "" : " and questiontype=@ssks") + (string.IsNullOrEmpty(sslb) ? "" : " and isreply=@sslb") + strWhere,
                filedOrder, pageSize, pageIndex, out recordCount,
                new SqlParameter("@wid", wid), new SqlParameter("@ssks", ssks ?? ""), new SqlParameter("@sslb", sslb ?? ""));
        }

        /// <summary>
        /// 删除一条咨询
        /// </summary>
        public bool Deletehf(int id)
        {
            // Returns false when no consultation has that id.
            return DbHelperSQL.ExecuteSql("delete from wx_Question where id=@id", new SqlParameter("@id", id)) > 0;
        }

        private static SqlParameter[] Parameters(Model.YY_KSGL model)
        {
            // Null strings become "" so no parameter is sent as not supplied. @id is used only by
            // Update.
            return new[]
            {
                new SqlParameter("@id", model.id), new SqlParameter("@wid", model.wid), new SqlParameter("@ksmc", model.ksmc ?? ""),
                new SqlParameter("@kslogo", model.kslogo ?? ""), new SqlParameter("@kslogo1", model.kslogo1 ?? ""), new SqlParameter("@kslogo2", model.kslogo2 ?? ""),
                new SqlParameter("@kscontent", model.kscontent ?? ""), new SqlParameter("@parentid", model.parentid), new SqlParameter("@isdel", model.isdel ?? ""),
                new SqlParameter("@sort_id", model.sort_id), new SqlParameter("@kswz", model.kswz ?? ""), new SqlParameter("@bclx", model.bclx ?? "")
            };
        }
    }
}

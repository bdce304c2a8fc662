/*
 * Manages daily slot rows in YY_YYXXB and reads the appointments booked against them. Exists and
 * Add share Parameters, so a caller can check the ksid, ysid, shijian and bcmc combination before
 * adding to avoid a second row for one day and session. Both appointment lists run the same
 * Records query and differ only in their filter: slot id in one, card number plus today's date in
 * the other. GetWCodeList pages a derived table carrying department, doctor and session names.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 某日的号源（由医生每周号源 YY_YSPBB 生成；remark 为已约数）及其预约记录
    /// </summary>
    public class YY_YYXXB
    {
        /// <summary>
        /// 该科室该医生该日该班次是否已有号源
        /// </summary>
        public bool Exists(Model.YY_YYXXB model)
        {
            // riqi, hys, remark, add_time and add_id are bound as well but not compared.
            return (int)DbHelperSQL.Query("select count(1) from YY_YYXXB where ksid=@ksid and ysid=@ysid and shijian=@shijian and bcmc=@bcmc", Parameters(model)).Tables[0].Rows[0][0] > 0;
        }

        public bool Add(Model.YY_YYXXB model)
        {
            // Only whether the insert affected a row is returned, not the new id.
            return DbHelperSQL.ExecuteSql("insert into YY_YYXXB(ksid,riqi,ysid,shijian,bcmc,hys,remark,add_time,add_id)"
                + " values(@ksid,@riqi,@ysid,@shijian,@bcmc,@hys,@remark,@add_time,@add_id)", Parameters(model)) > 0;
        }

        public bool Delete(int id)
        {
            return DbHelperSQL.ExecuteSql("delete from YY_YYXXB where id=@id", new SqlParameter("@id", id)) > 0;
        }

        /// <summary>
        /// 号源的一页：wid、ksid 为 0 时不限；带科室名 ksmc、医生名 zjname、班次名 banciname
        /// </summary>
        public DataSet GetWCodeList(int wid, int ksid, int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // A 0 for wid or ksid drops that filter, but both parameters are always bound. wid
            // comes from YY_KSGL through the left join, so a slot whose department row is missing
            // has a null wid and never matches a wid filter.
            return ListHelper.Page("(select a.*,k.wid,k.ksmc,p.zjname,b.BANCINAME as banciname from YY_YYXXB a left join YY_KSGL k on k.id=a.ksid"
                + " left join YY_Person p on p.id=a.ysid left join YY_BANCI b on b.BANCIID=a.bcmc) t",
                ListHelper.And(wid > 0 ? "wid=@wid" : "", ksid > 0 ? "ksid=@ksid" : "", strWhere), filedOrder, pageSize, pageIndex, out recordCount,
                new SqlParameter("@wid", wid), new SqlParameter("@ksid", ksid));
        }

        /// <summary>
        /// 号源（YY_YYXXB.id）的预约记录
        /// </summary>
        public DataSet GetYyqdList(string yyxxid)
        {
            // yyxxid is bound as a string parameter, and records come back in ascending id order.
            return DbHelperSQL.Query(Records + " where a.yyxxid=@yyxxid order by a.id", new SqlParameter("@yyxxid", yyxxid));
        }

        /// <summary>
        /// 该卡今天的预约记录
        /// </summary>
        public DataSet GetYyqdList2(string cardno)
        {
            // Today is the web server's local date as yyyy-MM-dd text, so shijian must be stored
            // in that same text form to match.
            return DbHelperSQL.Query(Records + " where a.cardno=@cardno and b.shijian=@shijian order by a.id",
                new SqlParameter("@cardno", cardno), new SqlParameter("@shijian", DateTime.Now.ToString("yyyy-MM-dd")));
        }

        /// <summary>
        /// 预约记录，带号源日期 shijian、科室名 ksmc、医生名 zjname
        /// </summary>
        private const string Records = "select a.*,b.shijian,k.ksmc,p.zjname from YY_YYJLB a inner join YY_YYXXB b on b.id=a.yyxxid"
            + " left join YY_KSGL k on k.id=b.ksid left join YY_Person p on p.id=b.ysid";

        private static SqlParameter[] Parameters(Model.YY_YYXXB model)
        {
            // Null text becomes ""; no @id is built because none of the statements using this set
            // name it.
            return new[]
            {
                new SqlParameter("@ksid", model.ksid), new SqlParameter("@riqi", model.riqi), new SqlParameter("@ysid", model.ysid),
                new SqlParameter("@shijian", model.shijian ?? ""), new SqlParameter("@bcmc", model.bcmc ?? ""), new SqlParameter("@hys", model.hys),
                new SqlParameter("@remark", model.remark ?? ""), new SqlParameter("@add_time", model.add_time ?? ""), new SqlParameter("@add_id", model.add_id ?? "")
            };
        }
    }
}

/*
 * Sets a doctor's weekly slot count in YY_YSPBB with one if-exists batch that either updates or
 * inserts.
 */
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 医生每周号源（riqi 1-7，bcmc 为 YY_BANCI.BANCIID，hys 为号源数）
    /// </summary>
    public class YY_YSPBB
    {
        /// <summary>
        /// 设该科室该医生星期 riqi 该班次的号源数：已有则改，没有则加
        /// </summary>
        public bool Save(int ksid, int riqi, int ysid, string bcmc, int hys, string add_id)
        {
            // The match is on ksid, riqi, ysid and bcmc together; an existing row only has hys
            // changed, while a new row also gets remark '0', add_id, and add_time as the database
            // server's current time in yyyy-mm-dd hh:mi:ss text (convert style 20).
            return DbHelperSQL.ExecuteSql("if exists (select 1 from YY_YSPBB where ksid=@ksid and riqi=@riqi and ysid=@ysid and bcmc=@bcmc)"
                + " update YY_YSPBB set hys=@hys where ksid=@ksid and riqi=@riqi and ysid=@ysid and bcmc=@bcmc"
                + " else insert into YY_YSPBB(ksid,riqi,ysid,bcmc,hys,remark,add_time,add_id) values(@ksid,@riqi,@ysid,@bcmc,@hys,'0',convert(varchar(19),getdate(),20),@add_id)",
                new SqlParameter("@ksid", ksid), new SqlParameter("@riqi", riqi), new SqlParameter("@ysid", ysid), new SqlParameter("@bcmc", bcmc),
                new SqlParameter("@hys", hys), new SqlParameter("@add_id", add_id)) > 0;
        }
    }
}

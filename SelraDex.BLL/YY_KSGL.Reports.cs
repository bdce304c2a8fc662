/*
 * Builds reconciliation reports and payment lists from three ledgers: the site's pay and refund
 * records, the imported bill, and the HIS prepayment tables. Shared SQL fragments (Refunded,
 * NetAmount, InDays, HisWeixin) are composed into the queries so refunds and days are counted
 * alike. Days and Day8 convert caller date strings into the forms those fragments compare against.
 * Site and bill queries use DbHelperSQL.Query, and HIS queries use QueryHIS with the wid and
 * "HIS". The paged lists go through ListHelper.Page, so each needs a filedOrder.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 收费对账报表与充值、退费流水列表。
    /// 三方账目：本站的微信收退流水 YY_JZKCZ（createdate 为录入时刻），微信支付对账单 YY_WXBILL（每笔收款或退款一行），
    /// HIS 的微信预交金：门诊 YY_JZBRYJK（czyh 888888）、住院 ZYB_BRYJK（czyh 55555），jje 为交入、dje 为退出，lrrq 为 yyyyMMddHH:mm:ss
    /// </summary>
    public partial class YY_KSGL
    {
        /// <summary>
        /// YY_JZKCZ 中退费的行（退费写入的 flag，及驾驶人体检退费所用的 flag 6）。一笔退费分几笔原支付退回时，每行 totalje 都是申请的总额，
        /// issender 是从这笔支付退回的部分，所以退费行按 issender 计
        /// </summary>
        private const string Refunded = "(flag in ('3','4','9','11') or remark like '%退费%')";

        /// <summary>一行的净收款：退费行为负的 issender</summary>
        private const string NetAmount = "case when " + Refunded + " then -issender else totalje end";

        /// <summary>createdate 落在 Days 给出的 @start 至 @end 之间</summary>
        private const string InDays = "cast(createdate as datetime) between cast(@start as datetime) and cast(@end as datetime)";

        /// <summary>HIS 的微信预交金流水：门诊与住院两张表并起来，kind 为 mz/zy，cardno、hzxm 取自就诊卡与住院首页</summary>
        private const string HisWeixin = "(select 'mz' as kind,a.lrrq,b.cardno,b.hzxm,a.jje,a.dje,a.memo from YY_JZBRYJK a left join YY_JZBRK b on b.xh=a.jzxh where a.czyh='888888'"
            + " union all select 'zy',a.lrrq,c.blh,c.hzxm,a.jje,a.dje,a.memo from ZYB_BRYJK a left join ZY_BRSYK c on c.syxh=a.syxh where a.czyh='55555') h";

        /// <summary>
        /// Accepts any text Convert.ToDateTime parses and returns the eight-digit yyyyMMdd form;
        /// unparseable text throws FormatException.
        /// </summary>
        private static string Day8(string date)
        {
            return Convert.ToDateTime(date).ToString("yyyyMMdd");
        }

        private static SqlParameter[] Days(string start, string end)
        {
            // The end is pinned to 23:59:59, so start equal to end covers the whole day. InDays
            // casts both strings back to datetime in SQL.
            return new[] { new SqlParameter("@start", Convert.ToDateTime(start).ToString("yyyy-MM-dd") + " 00:00:00"), new SqlParameter("@end", Convert.ToDateTime(end).ToString("yyyy-MM-dd") + " 23:59:59") };
        }

        /// <summary>本站流水按日的净收款（wxdate 为 yyyy-MM-dd）</summary>
        public DataTable GetWeixin(string startDate, string endDate)
        {
            // Style 23 gives yyyy-MM-dd. NetAmount makes refund rows negative, so a day with a 100
            // payment and a refund row whose issender is 30 sums to 70.
            return DbHelperSQL.Query("select wxdate,sum(je) as weixinbill from (select convert(varchar(10),cast(createdate as datetime),23) as wxdate,"
                + NetAmount + " as je from YY_JZKCZ where " + InDays + ") t"
                + " group by wxdate order by wxdate", Days(startDate, endDate)).Tables[0];
        }

        /// <summary>对账单按交易日的净额（biildate 为 yyyyMMdd）。startDate、endDate 为账期的次日：取 startDate 前一日零时至 endDate 零时的交易</summary>
        public DataTable GetBill(string startDate, string endDate)
        {
            // The window runs from one day before startDate up to but not including endDate
            // midnight. A start of day 2 and an end of day 5 cover days 1 to 4. Style 112 gives
            // yyyyMMdd.
            return DbHelperSQL.Query("select convert(char(8),tradetime,112) as biildate,sum(totalmoney)-sum(refundmoney) as billtotal from YY_WXBILL"
                + " where tradetime>=dateadd(day,-1,cast(@start as datetime)) and tradetime<cast(@end as datetime) group by convert(char(8),tradetime,112) order by biildate",
                new SqlParameter("@start", Convert.ToDateTime(startDate).ToString("yyyy-MM-dd")), new SqlParameter("@end", Convert.ToDateTime(endDate).ToString("yyyy-MM-dd"))).Tables[0];
        }

        /// <summary>HIS 按日的微信净收款（riqi 为 yyyyMMdd）</summary>
        public DataTable GetHis(string startDate, string endDate, int wid)
        {
            // The first eight characters of lrrq are yyyyMMdd, so they compare correctly as
            // strings. Both bounds go through Day8 and are inclusive.
            return DbHelperSQL.QueryHIS("select substring(lrrq,1,8) as riqi,sum(jje)-sum(dje) as hisbill from " + HisWeixin
                + " where substring(lrrq,1,8) between @start and @end group by substring(lrrq,1,8) order by riqi", wid, "HIS",
                new SqlParameter("@start", Day8(startDate)), new SqlParameter("@end", Day8(endDate))).Tables[0];
        }

        /// <summary>HIS 按日的微信收退：门诊交入 mzcz、门诊退出 mztf、住院交入 zycz、住院退出 zytf。startDate、endDate 为 yyyyMMdd</summary>
        public DataTable GetHisBill(string startDate, string endDate, int wid)
        {
            // Unlike GetHis, the bounds are passed unchanged and must already be yyyyMMdd. Each
            // case keeps one kind's amount and adds 0 for the other kind.
            return DbHelperSQL.QueryHIS("select substring(lrrq,1,8) as riqi,sum(case when kind='mz' then jje else 0 end) as mzcz,sum(case when kind='mz' then dje else 0 end) as mztf,"
                + "sum(case when kind='zy' then jje else 0 end) as zycz,sum(case when kind='zy' then dje else 0 end) as zytf from " + HisWeixin
                + " where substring(lrrq,1,8) between @start and @end group by substring(lrrq,1,8) order by riqi", wid, "HIS",
                new SqlParameter("@start", startDate), new SqlParameter("@end", endDate)).Tables[0];
        }

        /// <summary>HIS 一日（yyyyMMdd）的微信预交金流水</summary>
        public DataTable GetHisBillDetail(string day, int wid)
        {
            // day is compared as text and must be yyyyMMdd; for inpatient rows, cardno holds blh
            // from the union.
            return DbHelperSQL.QueryHIS("select lrrq,cardno,hzxm,jje,dje,memo from " + HisWeixin + " where substring(lrrq,1,8)=@day order by lrrq", wid, "HIS",
                new SqlParameter("@day", day)).Tables[0];
        }

        /// <summary>HIS 一日（yyyyMMdd）按门诊、住院分的微信净收款</summary>
        public DataTable Gethisximu(string day, int wid)
        {
            // Grouping by kind gives at most two rows, the outpatient one first because 'mz' sorts
            // before 'zy'.
            return DbHelperSQL.QueryHIS("select case when kind='mz' then '门诊预交金' else '住院预交金' end as paytype,sum(jje)-sum(dje) as histotal from " + HisWeixin
                + " where substring(lrrq,1,8)=@day group by kind order by kind", wid, "HIS", new SqlParameter("@day", day)).Tables[0];
        }

        /// <summary>本站一日（yyyy-MM-dd）按费用类别的净收款</summary>
        public DataTable Getweixinximu(string day)
        {
            // The refund test comes first, so a flag 1 row whose remark marks a refund is counted
            // under refund rather than top-up. Unlisted flags fall to the last label. Days(day,
            // day) covers the whole day.
            return DbHelperSQL.Query("select fylx,sum(je) as wxbill from (select case when " + Refunded + " then '退费'"
                + " when flag in ('1','6') then '就诊卡充值' when flag in ('2','7','8') then '住院预交金' when flag='5' then '驾驶人体检' else '微信缴费' end as fylx,"
                + NetAmount + " as je from YY_JZKCZ where " + InDays + ") t"
                + " group by fylx order by fylx", Days(day, day)).Tables[0];
        }

        /// <summary>对账单一日（yyyy-MM-dd）按商品的净额</summary>
        public DataTable Getbillximu(string day)
        {
            // day goes through Day8 because tradetime is compared in style 112.
            return DbHelperSQL.Query("select productname,sum(totalmoney)-sum(refundmoney) as billtotal from YY_WXBILL where convert(char(8),tradetime,112)=@day group by productname order by productname",
                new SqlParameter("@day", Day8(day))).Tables[0];
        }

        /// <summary>对账单按交易日（biildate 为 yyyyMMdd）的收款 totalmoney 与退款 totalfund</summary>
        public DataTable GetWXBill(string startDate, string endDate)
        {
            // Unlike GetBill, this window has no day shift: it runs from startDate 00:00:00 to
            // endDate 23:59:59 inclusive.
            return DbHelperSQL.Query("select convert(char(8),tradetime,112) as biildate,sum(totalmoney) as totalmoney,sum(refundmoney) as totalfund from YY_WXBILL"
                + " where tradetime between cast(@start as datetime) and cast(@end as datetime) group by convert(char(8),tradetime,112) order by biildate", Days(startDate, endDate)).Tables[0];
        }

        /// <summary>对账单一日（yyyyMMdd）的明细</summary>
        public DataTable GetWXBillDetail(string day)
        {
            // day is compared as text and must already be yyyyMMdd.
            return DbHelperSQL.Query("select tradetime,tradestatus,totalmoney,refundmoney,bzdatapacket from YY_WXBILL where convert(char(8),tradetime,112)=@day order by tradetime",
                new SqlParameter("@day", day)).Tables[0];
        }

        /// <summary>就诊卡充值（在线 flag 1、柜台刷卡 flag 6）</summary>
        public DataSet GetJZKSKList(int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // Flag 1 and 6 rows marked as refunds are excluded; a blank strWhere adds nothing
            // through And.
            return ListHelper.Page("YY_JZKCZ", ListHelper.And("flag in ('1','6') and not " + Refunded, strWhere), filedOrder, pageSize, pageIndex, out recordCount);
        }

        /// <summary>就诊卡退费（在线 flag 3、窗口 flag 9）</summary>
        public DataSet GetJZKTUIFEIList(int pageSize, int pageIndex, string strWhere, string filedOrder, ref int recordCount)
        {
            // recordCount is passed on as out, so its incoming value is ignored and overwritten.
            return ListHelper.Page("YY_JZKCZ", ListHelper.And("flag in ('3','9')", strWhere), filedOrder, pageSize, pageIndex, out recordCount);
        }

        /// <summary>收费类别的微信缴费（flag 10）：startDate、endDate 为起止日，feeTypeIds 为收费类别 id（可为 '1','2' 这样的列表），空则无行</summary>
        public DataSet GetWXJFList(int pageSize, int pageIndex, string startDate, string endDate, string feeTypeIds, string filedOrder, ref int recordCount)
        {
            // Each id is trimmed of spaces and single quotes, so "'1','2'" and "1, 2" both give 1
            // and 2; empty pieces are dropped.
            string[] ids = (feeTypeIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // The two extra slots hold @start and @end after the fee type ids.
            SqlParameter[] ps = new SqlParameter[ids.Length + 2];
            string names = "";
            for (int i = 0; i < ids.Length; i++)
            {
                // Builds "@lx0,@lx1,…" so each id is bound as its own parameter.
                names += (i == 0 ? "" : ",") + "@lx" + i;
                ps[i] = new SqlParameter("@lx" + i, ids[i].Trim().Trim('\''));
            }
            // CopyTo places @start and @end at index ids.Length, right after the ids.
            Days(startDate, endDate).CopyTo(ps, ids.Length);
            // With no ids the list becomes in (''), which keeps the SQL valid.
            return ListHelper.Page("YY_JZKCZ", "flag='10' and sfxmlx in (" + (names == "" ? "''" : names) + ") and " + InDays,
                filedOrder, pageSize, pageIndex, out recordCount, ps);
        }

        /// <summary>收费类别缴费的退费（flag 11）</summary>
        public DataSet GetWXTUIFEIList(int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            return ListHelper.Page("YY_JZKCZ", ListHelper.And("flag='11'", strWhere), filedOrder, pageSize, pageIndex, out recordCount);
        }

        /// <summary>驾驶人体检交费（flag 5）按日汇总：createdate 为 yyyy-MM-dd，bishu 笔数，zje 金额；strWhere 为页面对 createdate 的条件</summary>
        public DataSet GetYwtjhuizong(int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // The grouped derived table is passed as from with an empty where, so strWhere filters
            // raw rows before grouping. filedOrder ranks the per-day rows, and recordCount counts
            // days, not payments.
            return ListHelper.Page("(select convert(varchar(10),cast(createdate as datetime),23) as createdate,count(1) as bishu,sum(totalje) as zje from YY_JZKCZ where "
                + ListHelper.And("flag='5'", strWhere) + " group by convert(varchar(10),cast(createdate as datetime),23)) t", "", filedOrder, pageSize, pageIndex, out recordCount);
        }

        /// <summary>驾驶人体检交费（flag 5）：date 为日期（空则不限）</summary>
        public DataSet GetYwtjList(int pageSize, int pageIndex, string date, string filedOrder, out int recordCount)
        {
            DateTime day;
            // Empty or unparseable text lists all flag 5 rows; otherwise the parsed day is
            // reformatted and the list is limited to that whole day.
            if (!DateTime.TryParse(date, out day))
            {
                return ListHelper.Page("YY_JZKCZ", "flag='5'", filedOrder, pageSize, pageIndex, out recordCount);
            }
            string d = day.ToString("yyyy-MM-dd");
            return ListHelper.Page("YY_JZKCZ", "flag='5' and " + InDays, filedOrder, pageSize, pageIndex, out recordCount, Days(d, d));
        }

        /// <summary>住院预交金的微信收款（在线 flag 2、柜台刷卡 flag 7、flag 8）</summary>
        public DataSet GetZYCZList(int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // Refund-marked rows are not excluded here, unlike GetJZKSKList.
            return ListHelper.Page("YY_JZKCZ", ListHelper.And("flag in ('2','7','8')", strWhere), filedOrder, pageSize, pageIndex, out recordCount);
        }

        /// <summary>住院预交金退费（flag 4）</summary>
        public DataSet GetZYTFList(int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            // A blank strWhere leaves only the flag condition.
            return ListHelper.Page("YY_JZKCZ", ListHelper.And("flag='4'", strWhere), filedOrder, pageSize, pageIndex, out recordCount);
        }
    }
}

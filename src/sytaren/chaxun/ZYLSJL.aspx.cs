/*
 * Lists a patient's inpatient stays within a date range, using wid, openid, a card number and
 * yyyyMMdd dates from the query string. On the first load these values go into hidden fields and
 * GetMZCFList queries the HIS database selected by wid. It first finds the patient row whose blh
 * matches the card number and then, if IsOwnCard(openid, cardno) also holds, gathers the stays for
 * that patient's patid. The results go into InfoList as HTML list items and BottomMenu holds the
 * footer links. On postbacks neither is rebuilt, so both stay empty.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Web.weixin;

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class ZYLSJL : WeiXinPage
    {
        /// <summary>
        /// These are re-read from the query string on each load. The dates arrive as yyyyMMdd
        /// strings from the search page's redirect.
        /// </summary>
        public string openid = "";
        public int wid = 0;
        public string cardno ="";
        public string StartDate="";
        public string endData = "";

        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardno = MyCommFun.QueryString("cardno");
            StartDate = MyCommFun.QueryString("StartDate");
            endData = MyCommFun.QueryString("endData");
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidCardNo.Value = cardno;
                hidStartDate.Value = StartDate;
                hidendData.Value = endData;
                GetMZCFList(hidCardNo.Value.ToString(), hidStartDate.Value.ToString(), hidendData.Value.ToString());
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + UrlArg(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlArg(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }
        /// <summary>
        /// Treats null as empty and turns single quotes into %27, so the value fits inside a
        /// single-quoted script string.
        /// </summary>
        private static string UrlArg(string value)
        {
            return HttpUtility.UrlEncode(value ?? "").Replace("'", "%27");
        }
        /// <summary>
        /// Appends to InfoList. When the card number matches no patient or IsOwnCard returns false,
        /// nothing is added at all, not even the empty-result message.
        /// </summary>
        protected void GetMZCFList(string cadno, string start, string end)
        {
            //ZY_BRXXK
            string sql = "select * from ZY_BRXXK   where blh = '" + (cardno ?? "").Replace("'", "''") + "'";
            // wid selects which HIS connection DbHelperSQL.QueryHIS uses; the hidden field holds
            // the int written in Page_Load.
            DataTable dt = DbHelperSQL.QueryHIS(sql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
            if (dt.Rows.Count > 0 && IsOwnCard(openid, cardno))
            {
                // One batch creates a session temp table, fills it and selects from it, so
                // Tables[0] is that final select. yjjlj sums jje-dje over rows with czlb 0 and
                // jlzt 0 or 1, or is 0 when there are none. ybbxje is zje minus zfje, so a 1000.00
                // total with 300.00 self-paid gives 700.00. Stays with brzt 8 or 9 are left out.
                // The end bound gets '24' appended, so for an end value E the string comparison
                // admits ryrq values that begin with E and continue with characters sorting below
                // '24'.
                sql = @"create table #zylsjl  
(  
 syxh ut_xh12 null,  
 ryrq ut_rq16 null,  
 rqrq ut_rq16 null,  
 cqrq ut_rq16 null,  
 jsrq ut_rq16 null,  
 bqmc ut_mc32 null,  
 ysmc ut_mc32 null,  
 yjjlj numeric(20,2) null,  
 zje numeric(20,2) null,  
 zfje numeric(20,2) null,  
 ybbxje numeric(20,2) null,  
 bz varchar(100)  
  
)  
  
insert into #zylsjl(syxh,ryrq,rqrq,cqrq,jsrq,bqmc,ysmc,yjjlj,zje,zfje,ybbxje,bz)  
select a.syxh,ryrq,rqrq,cqrq,b.jsrq,c.name bqmc,d.name ysmc,  
ISNULL((select SUM(jje-dje) from ZYB_BRYJK e(nolock) where e.syxh = a.syxh and e.czlb = 0 and jlzt in (0,1)),0) yjjlj,  
b.zje,b.zfje,b.zje-b.zfje ybbxje,b.memo bz   
from ZY_BRSYK a(nolock) inner join ZY_BRJSK b(nolock) on a.syxh = b.syxh  
     left join ZY_BQDMK c(nolock) on a.bqdm = c.id  
     left join YY_ZGBMK d(nolock) on a.ysdm = d.id       
where a.patid = '" + dt.Rows[0]["patid"].ToString().Replace("'", "''") + "' and a.ryrq between '" + (start ?? "").Replace("'", "''") + "' and '" + (end ?? "").Replace("'", "''") + @"' +'24' and a.brzt not in (8,9)   select * from #zylsjl  ";
                DataTable _dt = DbHelperSQL.QueryHIS(sql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];

                if (_dt.Rows.Count > 0)
                {
                    for (int i = 0; i < _dt.Rows.Count; i++)
                    {
                        // Each row shows bqmc with zje highlighted, followed by the leading eight
                        // characters of ryrq. ryrq must therefore hold at least eight characters.
                        InfoList += " <li class=\"ui-border-t\" data-href=\"#\"> <div class=\"ui-list-info\"><h4>" + _dt.Rows[i]["bqmc"].ToString() + "(<font color=\"#339ee2\">" + _dt.Rows[i]["zje"].ToString() + "</font>)</h4></div><div class=\"ui-list-action\">入院日期:" + _dt.Rows[i]["ryrq"].ToString().Substring(0,8) + "</div></li>";
                    }
                }
                else
                {
                    // Shown only when the patient matched but had no stays in the range.
                    InfoList += " <li class=\"ui-border-t\"> <div class=\"ui-list-info\"><h4>没有找到住院记录...</h4></div><div class=\"ui-badge-muted\"></div></li>";
                }
            }
        }
    }
}

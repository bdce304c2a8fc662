/*
 * Builds an HTML list of one card holder's outpatient prescriptions charged within a date range,
 * plus a fixed bottom menu, exposed to the markup through the public InfoList and BottomMenu
 * strings. Page_Load reads wid, openid, card number and both dates from the query string and
 * stores them in hidden fields on the first load only. GetSJH reads those fields back, resolves
 * the card to a patient and fetches that patient's settlements. For each charge-type settlement it
 * then fetches the prescriptions and appends one list item per prescription.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.DBUtility;

using Senparc.Weixin.MP;
using SelraDex.Common;

using SelraDex.Web.weixin;
using SelraDex.Model;
using SelraDex.BLL;
using System.Data;
namespace SelraDex.Web.sytaren.chaxun
{
    public partial class CFLSJLList : WeiXinPage
    {
        public string openid="";
        public int wid = 0;
        public string cardno = "";
        public string StartDate = "";
        public string endData = "";
        /// <summary>
        /// Holds the accumulated &lt;li&gt; markup; stays empty when the card matches no patient,
        /// IsOwnCard rejects it, or no settlement falls in range.
        /// </summary>
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
 
            OnlyWeiXinLook();
            wid = SelraDex.Common.MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardno = MyCommFun.QueryString("cardno");
            StartDate = MyCommFun.QueryString("StartDate");
            endData = MyCommFun.QueryString("endData");
            // Everything below runs only on the first request, so a postback renders with InfoList
            // and BottomMenu empty.
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidCardNo.Value = cardno;
                hidStartDate.Value = StartDate;
                hidendData.Value = endData;
                // The hidden fields were just set from the query values, so GetSJH receives the
                // same card number and dates read above.
                GetSJH(hidCardNo.Value.ToString(), hidStartDate.Value.ToString(), hidendData.Value.ToString());
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid="+HttpUtility.UrlEncode(hidopenid.Value.ToString())+"&wid="+hidwid.Value.ToString()+"'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid="+hidwid.Value.ToString()+"\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                // This link uses wid 3 whatever wid the page was opened with.
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        protected void GetSJH(string cadno, string start, string end)
        {
            // Doubling single quotes keeps each date inside its quoted SQL literal; null becomes
            // an empty string.
            start = (start ?? "").Replace("'", "''");
            end = (end ?? "").Replace("'", "''");
            /*得到病人病人ID*/
            string sqlpatid = "select * from SF_BRXXK   where cardno = '" + (cardno ?? "").Replace("'", "''") + "'";
          
            // The lookup filters on the page field cardno, not the cadno parameter; both hold the
            // same value when called from Page_Load. Every query here passes the hidden wid and
            // the "HIS" name to QueryHIS.
            DataTable dtpat = DbHelperSQL.QueryHIS(sqlpatid,Convert.ToInt32(hidwid.Value.ToString()),"HIS").Tables[0];
            // Proceeds only when the card matches a patient and IsOwnCard accepts this openid for
            // it; the first row's patid drives all later queries.
            if (dtpat.Rows.Count > 0 && IsOwnCard(openid, cardno))
            {

                /*先查询出收费时间为  start  - end  的 病人的结算记录   病人卡号获得唯一病人ID*/
                string sqlbrxx = "create table #brjsk  \r\n(  \r\n sjh  ut_sjh null,  \r\n hzxm ut_mc32 null,  \r\n zje  numeric(20,2) null,  \r\n xjje numeric(20,2) null,  \r\n qkfs varchar(20) null,  \r\n qkje numeric(20,2) null,  \r\n zph varchar(32) null,  \r\n zpje numeric(20,2) null,  \r\n yhje numeric(20,2) null,  \r\n sfzt varchar(20) null,  \r\n sfrq ut_rq16 null,  \r\n sflx varchar(20) null  \r\n  \r\n)  \r\n  \r\nselect * into #VW_MZBRJSK from VW_MZBRJSK (nolock) where patid='"+dtpat.Rows[0]["patid"].ToString()+"' and sfrq between '"+start+"' and '"+end+"' +'24' and ybjszt=2 and jlzt in (0,1)  ";
                // The batch copies the patient's settlements into #VW_MZBRJSK, then fills #brjsk,
                // turning qkbz, jlzt and ghsfbz codes into text labels; zph 'S' takes the payment
                // type name through YY_PAYDETAILK and YY_PAYTYPEK. Both filters keep ybjszt=2 and
                // jlzt 0 or 1. The upper bound is end with '24' appended, so yyyyMMdd becomes
                // yyyyMMdd24, which as text sorts after that day followed by any two digits below
                // 24.
                sqlbrxx += "insert into #brjsk(sjh,hzxm,zje,xjje,qkfs,qkje,zph,zpje,yhje,sfzt,sfrq,sflx)  \r\nselect a.sjh,a.hzxm,a.zje,a.xjje,  \r\n  case when a.qkbz = 0 then '未欠款' when a.qkbz = 1 then '记账' when a.qkbz = 2 then '欠款' when a.qkbz = 3 then '扣充值卡'  \r\n  when a.qkbz = 4 then '医院减免' end qkfs,a.qkje ,(case when a.zph ='S' then c.name else '窗口支付' end ) zph,a.zpje,  \r\n  a.yhje,case when a.jlzt = 0 then '正常' when a.jlzt = 1 then '退费' when a.jlzt = 2 then '红冲' end sfzt,  \r\n  a.sfrq,case when a.ghsfbz = 0 then '挂号' when a.ghsfbz = 1 then '收费' when a.ghsfbz = 2 then '家床' end sflx   \r\n  from #VW_MZBRJSK a(nolock) left join YY_PAYDETAILK b(nolock) on a.sjh = b.jssjh  \r\n           left join YY_PAYTYPEK c(nolock) on b.paytype = c.id  \r\n  where a.patid = '"+dtpat.Rows[0]["patid"].ToString()+"' and a.sfrq between '"+start+"' and '"+end+"' +'24' and ybjszt = 2 and a.jlzt in (0,1)    order by sfrq desc    select * from #brjsk ";
                /*通过病人结算号 查询出 病人的处方记录*/
                DataTable dtbrxx = DbHelperSQL.QueryHIS(sqlbrxx, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                if (dtbrxx.Rows.Count > 0)
                {


                    for (int i = 0; i < dtbrxx.Rows.Count; i++)
                    {
                        // Only settlements labelled 收费 (ghsfbz 1) are expanded; other settlement
                        // types add nothing to the list.
                        if (dtbrxx.Rows[i]["sflx"].ToString()=="收费")
                        {
                            /*得到处方因为挂号的记录存在单独的表里面所以通过病人的结算号先判断是否是挂号结算*/
                            string sqljsh = "declare @ghsfbz ut_bz  \r\nselect @ghsfbz=ghsfbz from VW_MZBRJSK (nolock) where sjh='"+dtbrxx.Rows[i]["sjh"].ToString()+"'";
                            // The batch first reads this settlement's ghsfbz into @ghsfbz; 0
                            // builds one registration row with cflx 4 and the settlement total as
                            // amount, any other value builds one row per prescription.
                            sqljsh += " create  table #jscfk  \r\n(  \r\n cfxh ut_xh12 null,  \r\n ghxh ut_xh12 null,  \r\n kfks ut_mc32 null,  \r\n kfys ut_mc32 null,  \r\n cfje numeric(20,2) null,  \r\n cfsl ut_sl10 null,  \r\n cflx ut_bz null,  \r\n yfmc ut_mc32 null,  \r\n lrrq ut_rq16 null,  \r\n jlzt ut_bz null  \r\n)  \r\n  \r\nif @ghsfbz=0--挂号  \r\nbegin  \r\n insert into #jscfk(cfxh,ghxh,kfks,kfys,cfje,cfsl,cflx,yfmc,lrrq,jlzt)  \r\n select b.xh     cfxh,  \r\n     b.xh     ghxh,  \r\n     ''       kfks,  \r\n     ''       kfys,   \r\n     a.zje    cfje,  \r\n     sum(1)   cfsl,  \r\n     4,  \r\n     ''       yfmc,   \r\n     b.ghrq,  \r\n     a.jlzt  \r\n from VW_MZBRJSK a (nolock) inner join VW_GHZDK b (nolock) on (a.ghxh=b.xh and b.jssjh='"+dtbrxx.Rows[i]["sjh"].ToString()+"')            inner join VW_GHMXK c (nolock) on (b.xh=c.ghxh)   where a.patid = '" + dtpat.Rows[0]["patid"].ToString() + "' and a.sjh='" + dtbrxx.Rows[i]["sjh"].ToString() + "' and a.ybjszt=2  ";
                            // Each prescription amount sums round(ypsl*ylsj/ykxs*cfts*ts, 2) over
                            // its detail lines, e.g. ypsl 2, ylsj 10.5, ykxs 1, cfts 1, ts 1 gives
                            // 21.00. Department, pharmacy and doctor names come from left joins,
                            // so a missing code gives a null name without dropping the
                            // prescription.
                            sqljsh += " group by b.xh,a.zje,b.ghrq,a.jlzt  \r\n \r\nend  \r\nelse  \r\nbegin  \r\n insert into #jscfk(cfxh,ghxh,kfks,kfys,cfje,cfsl,cflx,yfmc,lrrq,jlzt)  \r\n select b.xh     cfxh,  \r\n     a.ghxh,  \r\n     d.name   kfks,  \r\n     f.name   kfys,   \r\n     sum(round(c.ypsl*c.ylsj/c.ykxs*c.cfts*c.ts,2))    cfje,  \r\n     sum(1)   cfsl,  \r\n     b.cflx,  \r\n     e.name   yfmc,   \r\n     b.lrrq,  \r\n     a.jlzt  \r\n from VW_MZBRJSK a (nolock) inner join VW_MZCFK b (nolock) on (a.sjh=b.jssjh and b.patid = '" + dtpat.Rows[0]["patid"].ToString() + "' and b.jssjh='" + dtbrxx.Rows[i]["sjh"].ToString() + "')     inner join VW_MZCFMXK c (nolock) on (b.xh=c.cfxh)  \r\n          left join YY_KSBMK d(nolock) on (b.ksdm=d.id)  \r\n          left join YY_KSBMK e(nolock) on (b.yfdm=e.id)  \r\n          left join YY_ZGBMK f(nolock) on (b.ysdm=f.id)  \r\n where a.patid = '" + dtpat.Rows[0]["patid"].ToString() + "' and a.sjh='" + dtbrxx.Rows[i]["sjh"].ToString() + "'    group by b.xh,a.ghxh,d.name,f.name,b.zje,b.cflx,e.name,b.lrrq,a.jlzt  end  select * from #jscfk   ";
                            DataTable dtjsch = DbHelperSQL.QueryHIS(sqljsh, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                            /*组合程序显示病人当前的处方记录*/
                            if (dtjsch.Rows.Count > 0)
                            {
                                for (int k = 0; k < dtjsch.Rows.Count; k++)
                                {
                                    // Each item links to CFLSJLDetail.aspx with the settlement,
                                    // prescription and registration numbers; lrrq needs at least 8
                                    // characters, since Substring(0, 8) throws on anything
                                    // shorter.
                                    InfoList += " <li class=\"ui-border-t\" data-href=\"CFLSJLDetail.aspx?wid=" + hidwid.Value.ToString() + "&sjh=" + dtbrxx.Rows[i]["sjh"].ToString() + "&cfxh=" + dtjsch.Rows[k]["cfxh"].ToString() + "&ghxh="+dtjsch.Rows[k]["ghxh"].ToString()+"&openid="+HttpUtility.UrlEncode(hidopenid.Value.ToString())+"\">时间:<font color=\"#63B8FF\">" + dtjsch.Rows[k]["lrrq"].ToString().Substring(0,8) + "</font>[处方科室:<font color=\"#63B8FF\">" + dtjsch.Rows[k]["kfks"].ToString() + "</font>]</li>";

                                }


                            }
                            else
                            {
                                // A charge settlement with no prescription rows still gets a
                                // placeholder item.
                                InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[没有任何处方记录]</font></li>";
                            }

                        }
                    }
                }
            }


        }
    }
}

/*
 * Shows this calendar year's registration appointments for a card number passed as id, as HTML
 * items in InfoList. On the first request Page_Load reads wid, openid and id and calls GetAllCard.
 * GetAllCard maps the card to a patid in SF_BRXXK. Only if a row is found and the card matches the
 * session card does it run a batch that gathers appointments into a temp table and returns them.
 * Records with jlzt 0 link to yyjlseldetail.aspx; the others are greyed out.
 */
using System;
using System.Linq;
using System.Web;
using SelraDex.Model;
using SelraDex.DBUtility;
using SelraDex.Web.weixin;
using SelraDex.Common;
using System.Data;

using SelraDex.BLL;

namespace SelraDex.Web.chengshifuwu
{
    public class yyjlsellist : WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        public string openid = "";
        public string id = "";
        public int wid = 0;
        public string InfoList = "";
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //判断是否类微信端访问
                OnlyWeiXinLook();


                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");
                id = MyCommFun.QueryString("id");
                GetAllCard(openid);
            }
        }

        //已关注查询所有已绑定卡片信息
        protected void GetAllCard(string opid)
        {
            // January 1 of the current year is the lower bound of the lrrq range below. The upper
            // bound is today's yyyyMMdd with '24' appended, so under string comparison a value
            // starting with today's eight digits followed by an hour of 00 to 23 still falls
            // inside.
            DateTime dtStart = new DateTime(DateTime.Now.Year, 1, 1);

            string sql = "SELECT patid FROM SF_BRXXK WHERE cardno='" + (id ?? "").Replace("'", "''") + "'";
            DataTable Data = DbHelperSQL.QueryHIS(sql, wid, "HIS").Tables[0];
            // With no patid row, or with a card other than Session[SessionCardNo], nothing is
            // appended and the list renders empty.
            if (Data.Rows.Count > 0 && id == (Session[SessionCardNo] as string))
            {
                // SET NOCOUNT ON keeps the INSERT from producing row-count messages, so the
                // closing SELECT * FROM #yyjlxx is the first table QueryHIS returns. The YY_CONFIG
                // row with id '1319' set to 是 decides which schedule and name tables are joined.
                // Both branches fill the same columns, put the same fee sum c.xmdj+d.xmdj into
                // ghf, ysje and zje, and default paytype and zfzt to 0 and zfjlzt to -1.
                sql = @" 
  
 set nocount on  
  
create  table #yyjlxx  
(  
 yyxh ut_xh12 null,  
 ksdm ut_ksdm null,  
 ksmc ut_mc32 null,  
 ysdm ut_czyh null,  
 ysmc ut_mc32 null,  
 ghrq ut_rq16 null,  
 yyrq ut_rq16 null,  
 yyhx int null,  
 ghf  numeric(20,2) null,  
 ysje numeric(20,2) null,  
 zje numeric(20,2) null,  
 paytype ut_bz null,  
 jlzt ut_bz null,  
 zfzt ut_bz null,  
 zfjlzt ut_bz null,  
 bz varchar(100) null ,
zjxh varchar(100) null
)  

if exists(select * from YY_CONFIG (nolock) where id = '1319' and config = '是')  
begin  
 insert into #yyjlxx(yyxh,ksdm,ksmc,ysdm,ysmc,ghrq,yyrq,yyhx,ghf,ysje,zje,paytype,jlzt,zfzt,zfjlzt,bz,zjxh)  
 select a.xh,a.ksdm,km.ksmc,a.ysdm,km.ysmc,a.yyrq,a.lrrq,a.yyxh,c.xmdj+d.xmdj,c.xmdj+d.xmdj,c.xmdj+d.xmdj,ISNULL(e.paytype,0),a.jlzt,ISNULL(e.zfzt,0),isnull(e.jlzt,-1),a.memo,a.zjxh  
 from GH_SH_GHYYK a(nolock) left join GH_KM_PBZBMX  b(nolock) on a.zjxh = b.pbmxid  
          left join GH_GHKMK  km(nolock) on b.pbkm = km.kmdm  
          inner  join GH_GHFBFLK fb(nolock) on km.fbdm = fb.fbdm  
          inner join YY_SFXXMK c(nolock) on fb.ghfdm = c.id  
          inner join YY_SFXXMK d(nolock) on fb.zlfdm = d.id  
          left join YY_PAYDETAILK e(nolock) on a.xh = e.yyxh  
 where a.lrrq between '" + dtStart.ToString("yyyyMMdd") + "' and '" + DateTime.Now.ToString("yyyyMMdd") + @"' +'24' and a.patid = '" + Data.Rows[0][0].ToString() + @"'       order by a.lrrq desc  end  else  begin  " +
                @" insert into #yyjlxx(yyxh,ksdm,ksmc,ysdm,ysmc,ghrq,yyrq,yyhx,ghf,ysje,zje,paytype,jlzt,zfzt,zfjlzt,bz,zjxh)  
 select a.xh,a.ksdm,ks.name,a.ysdm,ys.name,a.yyrq,a.lrrq,a.yyxh,c.xmdj+d.xmdj,c.xmdj+d.xmdj,c.xmdj+d.xmdj,ISNULL(e.paytype,0),a.jlzt,ISNULL(e.zfzt,0),isnull(e.jlzt,-1),a.memo,a.zjxh  
 from GH_SH_GHYYK a(nolock) left join GH_YY_PBZBMX b(nolock) on a.zjxh = b.pbmxid  
          left join YY_KSBMK ks(nolock) on a.ksdm = ks.id  
          left join YY_ZGBMK ys(nolock) on a.ysdm = ys.id  
          left join YY_SFXXMK c(nolock) on b.ghfdm = c.id  
          left join YY_SFXXMK d(nolock) on b.zlfdm = d.id  
          left join YY_PAYDETAILK e(nolock) on a.xh = e.yyxh  
 where a.lrrq between '" + dtStart.ToString("yyyyMMdd") + "' and '" + DateTime.Now.ToString("yyyyMMdd") + @"' +'24' and a.patid = '" + Data.Rows[0][0].ToString() + @"'   order by a.lrrq desc   end   select * from #yyjlxx   return  ";

                DataTable appt = DbHelperSQL.QueryHIS(sql, wid, "HIS").Tables[0];

                if (appt.Rows.Count > 0)
                {
                    for (int i = 0; i < appt.Rows.Count; i++)
                    {
                        // jlzt '0' gives an active item. Its link carries the URL-encoded card id
                        // and openid, plus pbmxid from zjxh, yscode from ysdm, ghhx from yyhx,
                        // ksdm, and xh from yyxh. The date shown is ghrq, which both branches fill
                        // from a.yyrq.
                        if (appt.Rows[i]["jlzt"].ToString() == "0")
                        {
                            InfoList += " <li class=\"ui-border-t\" data-href=\"yyjlseldetail.aspx?id=" + HttpUtility.UrlEncode(id) + "&openid="
                                + HttpUtility.UrlEncode(opid) + "&wid=" + wid + "&pbmxid=" + appt.Rows[i]["zjxh"].ToString() + "&yscode=" + appt.Rows[i]["ysdm"].ToString()
                                + "&ghhx=" + appt.Rows[i]["yyhx"].ToString() + "&ksdm=" + appt.Rows[i]["ksdm"].ToString() + "&xh=" + appt.Rows[i]["yyxh"].ToString()
                                + "\"><font color=\"#63B8FF\">[" + appt.Rows[i]["ksmc"].ToString() + "]" + appt.Rows[i]["ghrq"].ToString() + " "
                                + appt.Rows[i]["ysmc"].ToString() + " 有效</font>";
                        }
                        else
                        {
                            // Any other jlzt value yields a grey item marked 失效 whose link target
                            // is #.
                            InfoList += " <li class=\"ui-border-t\" data-href=\"#\"><font color=\"#CDC9C9\">[" + appt.Rows[i]["ksmc"].ToString() + "]" + appt.Rows[i]["ghrq"].ToString() + " "
                                 + appt.Rows[i]["ysmc"].ToString() + " <font color=\"#CDC9C9\">失效</font>";
                        }

                    }


                }
                else
                {
                    InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[没有预约记录]</font></li>";
                }



            }

        }
    }
}

/*
 * Shows today's outpatient waiting status for a card. Page_Load reads wid, openid, cardno and
 * cardtype, stores them in hidden fields on first load, calls GetMZHZXX, and builds BottomMenu
 * links. GetMZHZXX finds the patient in SF_BRXXK by card number. Only when a row exists and
 * IsOwnCard accepts the openid and card does it run a SQL batch that gathers today's open
 * registrations and computes queue position and expected wait. The first result row is rendered as
 * table markup into InfoList; otherwise InfoList stays empty.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Common;
using SelraDex.Web.weixin;
namespace SelraDex.Web.sytaren.chaxun
{
    public partial class MZHZXX : WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string cardno = "";
        public string cardtype = "";
        /// <summary>
        /// Holds thead/tbody fragments; it stays empty when the patient or ownership check fails.
        /// </summary>
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardno = MyCommFun.QueryString("cardno");
            cardtype = MyCommFun.QueryString("cardtype");
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidCardNo.Value = cardno;
                hidcardtype.Value = cardtype;
                GetMZHZXX(hidCardNo.Value.ToString());
                // openid is URL-encoded for the consultation and booking links.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";

            }
        }

        protected void GetMZHZXX(string cadno)
        {
            // Filters on the cardno field, set in Page_Load; a null value becomes an empty string
            // and quotes are doubled.
            string sql = "select * from SF_BRXXK   where cardno = '" + (cardno ?? "").Replace("'", "''") + "'";
            // wid is read back from its hidden field and parsed with Convert.ToInt32.
            DataTable dt = DbHelperSQL.QueryHIS(sql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
            // IsOwnCard runs only when the card lookup returned a row.
            if (dt.Rows.Count > 0 && IsOwnCard(openid, cardno))
            {
                // @now is today's server date as yyyymmdd. #hzxx gets today's registrations for
                // the patient with jlzt 0, jsbz 1 and fzbz 0 or 1, with a fixed 10-minute average
                // and an address built from the department name. With none, the batch returns a
                // two-column row 'F' plus a message. Otherwise each row counts earlier numbers in
                // the same type and department (and same doctor when ghlb is 2). For number 15
                // with 4 ahead and no fzbz 2 row, the current number is 11 and the wait is 40.
                string sqlhx = @"declare @now  ut_rq8  
select @now=convert(char(8),getdate(),112)  
  
create table #hzxx  
(  
    xh        ut_xh12 identity not null,--序号  
    ghxh      ut_xh12      not null,--挂号序号  
    ghlb      ut_bz        not null,--挂号类别  
    ksdm      ut_ksdm      not null,--科室代码  
    ksmc      ut_mc64      not null,--科室名称      
    ksdz   varchar(100)     null,--科室地址  
    ysdm      ut_czyh          null,--医生代码  
    ysmc   ut_mc64          null,--医生姓名  
    kzpjsc    int              null,--看诊平均时长(单位分钟)  
    jzhx      int              null,--就诊顺序号  
    dqkzhx   int              null,--当前看诊序号  
    dqpzqmrs  int              null,--当前时刻排在前面的人数  
    yjjzsj   int              null,--预计就诊时间  
)  
  
insert into #hzxx(ghxh,ghlb,ksdm,ksmc,ysdm,ysmc,jzhx,kzpjsc,ksdz)  
select xh,ghlb,ksdm,ksmc,ysdm,isnull(ysmc,''),ghhx,10,'看病地点：'+ksmc  
from GH_GHZDK (nolock)  
where patid='{0}' and jlzt=0 and jsbz=1 and substring(ghrq,1,8)=@now  
     and fzbz in (0,1)  
if @@rowcount=0  
begin  
 select 'F','没有查询到未就诊的记录！'  
 return  
end        
  
declare @i          int,  
        @count      int,  
        @ghlb       ut_bz,  
        @ksdm       ut_ksdm,  
        @ysdm       ut_czyh,  
        @ghhx       int,  
        @dqkzhx     int,--当前看诊序号  
		@dqpzqmrs int --当前时刻排在前面的人数  
select @i=1,@count=(select count(1) from #hzxx)  
  
while @i<=@count  
begin  
    select @ghlb=ghlb,@ksdm=ksdm,@ysdm=ysdm,@ghhx=jzhx from #hzxx where xh=@i  
  
	--当前时刻排在前面的人数  
	select @dqpzqmrs=count(1)    
 from GH_GHZDK(NOLOCK)  
 where ghlb=@ghlb and ksdm=@ksdm and (@ghlb<>2 or (@ghlb=2 and ysdm=@ysdm))  
       and substring(ghrq,1,8)=@now  
       and jlzt=0 and jsbz=1   
       and fzbz in (0,1,2) and ghhx<@ghhx  
    select @dqpzqmrs=isnull(@dqpzqmrs,0)  
      
    --当前看诊号序  
	select @dqkzhx=ghhx from GH_GHZDK(NOLOCK)   
	where ghlb=@ghlb and ksdm=@ksdm and (@ghlb<>2 or (@ghlb=2 and ysdm=@ysdm))   
	      and substring(ghrq,1,8)=@now   
	      and jlzt=0 and jsbz=1   
	      and fzbz=2  
    if @@rowcount=0  
    begin  
      select @dqkzhx=@ghhx-@dqpzqmrs  
    end     
      
    update #hzxx set dqpzqmrs=@dqpzqmrs,dqkzhx=@dqkzhx,yjjzsj=kzpjsc*isnull(@dqpzqmrs,0) where xh=@i  
      
    select @i=@i+1  
end  
  
select ksmc,ksdz,ysmc,kzpjsc,jzhx,dqkzhx,dqpzqmrs,yjjzsj  
from #hzxx  ";


                // The batch is keyed by patid from the first patient row, with quotes doubled
                // before formatting.
                DataTable dt1 = DbHelperSQL.QueryHIS(String.Format(sqlhx, dt.Rows[0]["patid"].ToString().Replace("'", "''")), Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                // The full result has eight columns and the no-record reply has two, so the column
                // count tells them apart.
                if (dt1.Columns.Count > 2)
                {
                    // Only the first row is rendered, even if the patient has several
                    // registrations today.
                    InfoList += " <thead><tr><th colspan=\"2\">门诊候诊信息查询</th></tr><tr><th colspan=\"2\"><font color=\"#339ee2\">提醒:再次查询请重新打开页面</font></th></tr></thead>";
                    InfoList += "<tbody><tr><td>科室名称</td><td><font color=\"#339ee2\">" + dt1.Rows[0]["ksmc"].ToString() + "</font></td></tr>";
                    InfoList += " <tr><td>科室地址</td><td><font color=\"#339ee2\">" + dt1.Rows[0]["ksdz"].ToString() + "</font></td></tr>";
                    InfoList += "<tr><td>医生姓名</td><td><font color=\"#339ee2\">" + dt1.Rows[0]["ysmc"].ToString() + "</font></td></tr>";
                    InfoList += "<tr><td>看诊平均时长</td><td><font color=\"#339ee2\">" + dt1.Rows[0]["kzpjsc"].ToString() + "</font></td></tr>";
                    InfoList += " <tr><td>就诊顺序号</td><td><font color=\"#339ee2\">" + dt1.Rows[0]["jzhx"].ToString() + "</font></td></tr>";
                    InfoList += "  <tr><td>当前看诊序号</td><td><font color=\"#339ee2\">" + dt1.Rows[0]["dqkzhx"].ToString() + "</font></td></tr>";
                    InfoList += "<tr><td>当前时刻排在前面的人数</td><td><font color=\"#339ee2\">" + dt1.Rows[0]["dqpzqmrs"].ToString() + "</font></td></tr>";
                    InfoList += " <tr><td>预计就诊时间</td><td><font color=\"#339ee2\">" + dt1.Rows[0]["yjjzsj"].ToString() + "</font></td></tr> </tbody>";
                }
                else
                {
                    // Column 1 of the no-record reply holds its message text.
                    InfoList += " <thead><tr><th colspan=\"2\">门诊候诊信息查询</th></tr><tr><th colspan=\"2\"><font color=\"#339ee2\">" + dt1.Rows[0][1].ToString() + "</font></th></tr></thead>";
                }

            }
        }
    }
}

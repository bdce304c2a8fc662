/*
 * Builds an outpatient prescription list page. Page_Load reads wid, openid, cardno and a
 * StartDate/endData range from the request. On the first request it stores them in hidden fields,
 * calls GetMZCFList to fill InfoList, and builds BottomMenu. GetMZCFList first finds the patient
 * in SF_BRXXK over the HIS connection. Only when a row exists and IsOwnCard passes does it run one
 * SQL batch that stages the patient's prescriptions in temp tables, totals each prescription and
 * returns one row per prescription. Each row becomes a table headed by the department, labelled by
 * its cflx category and linked to MZCFNewDetail.aspx.
 */
using System; 
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.DBUtility;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace SelraDex.Web.sytaren.chaxun
{
public partial class MZCFNewList : SelraDex.Web.weixin.WeiXinPage
{
    #region 全局
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.HiddenField hidwid;
    protected System.Web.UI.WebControls.HiddenField hidopenid;
    protected System.Web.UI.WebControls.HiddenField hidCardNo;
    protected System.Web.UI.WebControls.HiddenField hidStartDate;
    protected System.Web.UI.WebControls.HiddenField hidendData; 
    public string openid = "";
    public int wid = 0;
    public string cardno = "";
    /// <summary>
    /// Range bounds taken verbatim from the query string; SQL compares them as text against lrrq,
    /// so they must share lrrq's character layout.
    /// </summary>
    public string StartDate = "";
    public string endData = ""; 
    /// <summary>
    /// Filled only on the first load; on a postback both stay empty.
    /// </summary>
    public string InfoList = "";  
    public string BottomMenu = "";    
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        this.OnlyWeiXinLook();
        // Read on every request, but used only inside the first-load branch.
        wid = SelraDex.Common.MyCommFun.RequestInt("wid");
        openid = SelraDex.Common.MyCommFun.QueryString("openid");
        cardno = SelraDex.Common.MyCommFun.QueryString("cardno");
        StartDate = SelraDex.Common.MyCommFun.QueryString("StartDate");
        endData = SelraDex.Common.MyCommFun.QueryString("endData");
        if (!IsPostBack)
        {
            this.hidopenid.Value = openid;
            this.hidwid.Value = wid.ToString();
            this.hidCardNo.Value = cardno;
            this.hidStartDate.Value = StartDate;
            this.hidendData.Value = endData; 
            // The hidden fields hold the request values just assigned, so these arguments equal
            // the query-string values.
            GetMZCFList(this.hidCardNo.Value.ToString(), this.hidStartDate.Value.ToString(), this.hidendData.Value.ToString());
            // openid is URL-encoded, then JavaScript-string-encoded, because it sits inside a
            // quoted location.href in an onclick attribute.
            this.BottomMenu = this.BottomMenu + "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(this.hidopenid.Value.ToString())) + "&wid=" + this.hidwid.Value.ToString() + "'\">免费咨询</span></li>";
            this.BottomMenu = this.BottomMenu + "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + this.hidwid.Value.ToString() + "\">立即通话</a></li>";
            // This link reads the fields directly; on the first load they match the hidden-field
            // values used by the other links.
            this.BottomMenu = this.BottomMenu + "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + this.wid + "&openid=" + HttpUtility.UrlEncode(this.openid) + "\">手机预约</a></li>";
            this.BottomMenu = this.BottomMenu + "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";

        }
    }
    /// <summary>
    /// 获取处方列表
    /// </summary>
    /// <param name="cadno">病人卡号</param>
    /// <param name="start">开始时间</param>
    /// <param name="end">结束时间</param>
    protected void GetMZCFList (string cadno,string start,string end)
    {
        // Quotes are doubled in all three inputs so each fits inside a quoted SQL literal, and
        // null becomes an empty string.
        string safeCardNo = (cardno ?? "").Replace("'", "''");
        start = (start ?? "").Replace("'", "''");
        end = (end ?? "").Replace("'", "''");
        //获取病人资料编号
        string getpatidpsql = "select * from SF_BRXXK   where cardno = '" + safeCardNo + "'" ;
        // The patient lookup runs against the HIS database selected by wid. Only the first row's
        // patid is used, and it is written into the batch text twice.
        System.Data.DataTable patidpDt = DbHelperSQL.QueryHIS(getpatidpsql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0]; 
        // When no patient row is found or IsOwnCard fails, the else branch appends the same
        // no-prescription table as an empty result would.
        if (patidpDt.Rows.Count > 0 && IsOwnCard(openid, cardno))
        {
            // The batch first reads YY_CONFIG settings into variables and creates #hjcfk and
            // #hjcfmxk. It then copies into #SF_HJCFK the patient's prescription headers whose
            // shbz1, shbz2, shbz3 and shbz5 flags are all 0 or 2 and whose lrrq lies in the range.
            // The end bound gets '24' appended in SQL. For example, an end of yyyymmdd becomes
            // yyyymmdd24, so an lrrq on that day whose time part starts with 13 still sorts below
            // it and is included.
            string sql = @"declare @ypyxrq ut_rq8  --药品有效日期  
  ,@xmyxrq ut_rq8  --项目有效日期  
  ,@ypyxq integer  --药品有效期  
  ,@xmyxq integer  --项目有效期  
  ,@now ut_rq8  --当前日期  
  ,@ybdm ut_ybdm  --医保代码  
  ,@zje ut_money  --总金额  
  ,@yhje ut_money  --优惠金额  
        ,@m_IsLoadcfbyGhhx  varchar(6) --参数2115  
        ,@m_IsLoadcfbyYbdm  varchar(6)--参数2516  
select @now=convert(varchar(8),getdate(),112)  
  
--select @ybdm=ybdm from SF_BRXXK where patid=@patid  
  
select @zje=0, @yhje=0, @ypyxq=0, @xmyxq=0, @ypyxrq='0', @xmyxrq='0'  
  
select @ypyxq=config from YY_CONFIG where id='2081'  
select @xmyxq=config from YY_CONFIG where id='2128'  
select @m_IsLoadcfbyGhhx=config from YY_CONFIG where id='2115'  
select @m_IsLoadcfbyYbdm=config from YY_CONFIG where id='2516'  
if @ypyxq>0  
 select @ypyxrq=convert(varchar(8),dateadd(d,-@ypyxq,getdate()),112)  
  
if @xmyxq>0  
 select @xmyxrq=convert(varchar(8),dateadd(d,-@ypyxq,getdate()),112)  
  
create  table #hjcfk  
(  
 cfxh ut_xh12 null,  
 ghxh ut_xh12 null,  
 kfks ut_mc32 null,  
 kfys ut_mc32 null,  
 cfje numeric(20,2) null,  
 cfsl ut_sl10 null,  
 cflx ut_bz null,  
 yfmc ut_mc32 null,  
 lrrq ut_rq16 null,  
 jlzt ut_bz null  
)  
  
create table #hjcfmxk  
(  
    xh      ut_xh12   null,  
    cfxh    ut_xh12   null,  
    ypsl    ut_sl10   null,  
    ylsj    ut_money  null,  
    cfts    int       null,  
    ykxs    int       null,  
)  
  
select * into #SF_HJCFK from SF_HJCFK where patid='" + patidpDt.Rows[0]["patid"].ToString() + @"' and shbz1 in (0,2) and shbz2 in (0,2) and shbz3 in (0,2) and shbz5 in (0,2) and    lrrq between '" + start + @"' and '" + end + "' +'24'  ";
            // Detail lines are gathered in two ways. A line whose lcxmdm is empty or '0' keeps its
            // own ypsl and ylsj. A line with an lcxmdm expands through YY_LCSFXMDYK into one row
            // per mapped item: quantity times xmsl, priced at YY_SFXXMK.xmdj. For example, ypsl 2
            // with xmsl 3 gives quantity 6. UNION also removes exact duplicate rows.
            sql += @"insert into #hjcfmxk(xh,cfxh,ypsl,ylsj,cfts,ykxs)  
select b.xh,b.cfxh,b.ypsl,b.ylsj,b.cfts,b.ykxs  
from #SF_HJCFK a (nolock) inner join SF_HJCFMXK b (nolock) on (a.xh=b.cfxh and (b.lcxmdm='' or b.lcxmdm='0'))  
union  
select b.xh,b.cfxh,b.ypsl*c.xmsl,d.xmdj,b.cfts,b.ykxs  
from #SF_HJCFK a (nolock) inner join SF_HJCFMXK b (nolock) on (a.xh=b.cfxh and b.lcxmdm<>'' and b.lcxmdm<>'0')  
                          inner join YY_LCSFXMDYK c (nolock) on (b.lcxmdm=c.lcxmdm)  
                          inner join YY_SFXXMK d (nolock) on (c.xmdm=d.id)  
  
  
insert into #hjcfk(cfxh,ghxh,kfks,kfys,cfje,cfsl,cflx,yfmc,lrrq,jlzt)  
select a.xh as cfxh,a.ghxh,d.name kfks,e.name kfys, convert(numeric(20,2),sum(round(b.ypsl*ylsj*b.cfts/ykxs,2))) cfje,  
sum(1) cfsl,a.cflx ,c.name yfmc, a.lrrq ,case when a.jlzt in (0,3,5,8) then 0 when a.jlzt =1 then 1 else 2 end jlzt  
 from SF_HJCFK a (nolock),#hjcfmxk b(nolock),YY_KSBMK c(nolock),YY_KSBMK d(nolock),YY_ZGBMK e(nolock)  
where    a.patid = '" + patidpDt.Rows[0]["patid"].ToString() + @"' and     shbz1 in (0,2) and shbz2 in (0,2) and shbz3 in (0,2) and shbz5 in (0,2) and     a.lrrq between '" + start + @"' and '" + end + "' +'24'  ";
            // The header filter repeats the patid, flags and date range against SF_HJCFK, and
            // keeps rows whose wsftsbz is null or 0. The *= operators are outer joins, so a
            // missing pharmacy, department or doctor leaves its name null but keeps the row. Per
            // group, cfje sums round(ypsl*ylsj*cfts/ykxs, 2): for example, 2 × 3.50 × 1 / 1 gives
            // 7.00. cfsl counts detail rows. jlzt 0, 3, 5 and 8 collapse to 0, 1 stays 1, and all
            // others become 2.
            sql += @"  and isnull(wsftsbz,0)=0  
  and b.cfxh = a.xh  
  and a.yfdm *= c.id  
  and a.ksdm *= d.id and a.ysdm *= e.id  
group by a.xh,a.cflx,c.name,a.lrrq ,a.ghxh,d.name,e.name, case when a.jlzt in (0,3,5,8) then 0 when a.jlzt =1 then 1 else 2 end  

select * from #hjcfk";
            // Sent as one command, so the temp tables created at the start are visible to the
            // later statements; the DataTable holds the final select from #hjcfk.
            System.Data.DataTable dt = DbHelperSQL.QueryHIS(sql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];

            if (dt.Rows.Count > 0)
            {
                // Rows come out in whatever order the final select returns, since it has no ORDER
                // BY.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // cflx 1 through 7 each select a category label, and the seven blocks differ
                    // mainly in that label; a row with any other cflx adds nothing. Substring(0,
                    // 8) throws if lrrq's text is shorter than eight characters, including a null
                    // value, which ToString turns into an empty string.
                    if ((dt.Rows[i]["cflx"].ToString()) == "1")
                    {
                        this.InfoList = this.InfoList + @"<table class=""ui-table ui-border-tb""> <thead><tr><th colspan=""2"">"+ dt.Rows[i]["kfks"].ToString() + @"</th></tr></thead><tbody><tr><td>处方时间</td><td><a href=""#"">" + dt.Rows[i]["lrrq"].ToString().Substring(0, 8) + @"</a></td></tr><tr><td>处方类别</td><td>西药处方</td></tr><tr><td>处方金额</td><td>" + dt.Rows[i]["cfje"].ToString() + @"</td></tr><tr BGCOLOR=""#339ee2""><td colspan=""2"" align=""right""><a href=""MZCFNewDetail.aspx?cfxh=" + dt.Rows[i]["cfxh"].ToString() + "&wid=" + hidwid.Value.ToString() + @""">查看明细&nbsp;&nbsp;&nbsp;</a></td></tr></tbody> </table>";
                    }
                    if ((dt.Rows[i]["cflx"].ToString()) == "2")
                    {
                        this.InfoList = this.InfoList + @"<table class=""ui-table ui-border-tb""> <thead><tr><th colspan=""2"">" + dt.Rows[i]["kfks"].ToString() + @"</th></tr></thead><tbody><tr><td>处方时间</td><td><a href=""#"">" + dt.Rows[i]["lrrq"].ToString().Substring(0, 8) + @"</a></td></tr><tr><td>处方类别</td><td>中药处方</td></tr><tr><td>处方金额</td><td>" + dt.Rows[i]["cfje"].ToString() + @"</td></tr><tr BGCOLOR=""#339ee2""><td colspan=""2"" align=""right""><a href=""MZCFNewDetail.aspx?cfxh=" + dt.Rows[i]["cfxh"].ToString() + "&wid=" + hidwid.Value.ToString() + @""">查看明细&nbsp;&nbsp;&nbsp;</a></td></tr></tbody> </table>";
                    }
                    if ((dt.Rows[i]["cflx"].ToString()) == "3")
                    {
                        this.InfoList = this.InfoList + @"<table class=""ui-table ui-border-tb""> <thead><tr><th colspan=""2"">" + dt.Rows[i]["kfks"].ToString() + @"</th></tr></thead><tbody><tr><td>处方时间</td><td><a href=""#"">" + dt.Rows[i]["lrrq"].ToString().Substring(0, 8) + @"</a></td></tr><tr><td>处方类别</td><td>草药处方</td></tr><tr><td>处方金额</td><td>" + dt.Rows[i]["cfje"].ToString() + @"</td></tr><tr BGCOLOR=""#339ee2""><td colspan=""2"" align=""right""><a href=""MZCFNewDetail.aspx?cfxh=" + dt.Rows[i]["cfxh"].ToString() + "&wid=" + hidwid.Value.ToString() + @""">查看明细&nbsp;&nbsp;&nbsp;</a></td></tr></tbody> </table>";
                    }
                    if ((dt.Rows[i]["cflx"].ToString()) == "4")
                    {
                        this.InfoList = this.InfoList + @"<table class=""ui-table ui-border-tb""> <thead><tr><th colspan=""2"">" + dt.Rows[i]["kfks"].ToString() + @"</th></tr></thead><tbody><tr><td>处方时间</td><td><a href=""#"">" + dt.Rows[i]["lrrq"].ToString().Substring(0, 8) + @"</a></td></tr><tr><td>处方类别</td><td>治疗处方</td></tr><tr><td>处方金额</td><td>" + dt.Rows[i]["cfje"].ToString() + @"</td></tr><tr BGCOLOR=""#339ee2""><td colspan=""2"" align=""right""><a href=""MZCFNewDetail.aspx?cfxh=" + dt.Rows[i]["cfxh"].ToString() + "&wid=" + hidwid.Value.ToString() + @""">查看明细&nbsp;&nbsp;&nbsp;</a></td></tr></tbody> </table>";
                    }
                    if ((dt.Rows[i]["cflx"].ToString()) == "5")
                    {
                        this.InfoList = this.InfoList + @"<table class=""ui-table ui-border-tb""> <thead><tr><th colspan=""2"">" + dt.Rows[i]["kfks"].ToString() + @"</th></tr></thead><tbody><tr><td>处方时间</td><td><a href=""#"">" + dt.Rows[i]["lrrq"].ToString().Substring(0, 8) + @"</a></td></tr><tr><td>处方类别</td><td>医技检查</td></tr><tr><td>处方金额</td><td>" + dt.Rows[i]["cfje"].ToString() + @"</td></tr><tr BGCOLOR=""#339ee2""><td colspan=""2"" align=""right""><a href=""MZCFNewDetail.aspx?cfxh=" + dt.Rows[i]["cfxh"].ToString() + "&wid=" + hidwid.Value.ToString() + @""">查看明细&nbsp;&nbsp;&nbsp;</a></td></tr></tbody> </table>";
                    }
                    if ((dt.Rows[i]["cflx"].ToString()) == "6")
                    {
                        this.InfoList = this.InfoList + @"<table class=""ui-table ui-border-tb""> <thead><tr><th colspan=""2"">" + dt.Rows[i]["kfks"].ToString() + @"</th></tr></thead><tbody><tr><td>处方时间</td><td>" + dt.Rows[i]["lrrq"].ToString().Substring(0, 8) + @"</a></td></tr><tr><td>处方类别</td><td>体检处方</td></tr><tr><td>处方金额</td><td>" + dt.Rows[i]["cfje"].ToString() + @"</td></tr><tr BGCOLOR=""#339ee2""><td colspan=""2"" align=""right""><a href=""MZCFNewDetail.aspx?cfxh=" + dt.Rows[i]["cfxh"].ToString() + "&wid=" + hidwid.Value.ToString() + @""">查看明细&nbsp;&nbsp;&nbsp;</a></td></tr></tbody> </table>";
                    }
                    if ((dt.Rows[i]["cflx"].ToString()) == "7")
                    {
                        this.InfoList = this.InfoList + @"<table class=""ui-table ui-border-tb""> <thead><tr><th colspan=""2"">" + dt.Rows[i]["kfks"].ToString() + @"</th></tr></thead><tbody><tr><td>处方时间</td><td><a href=""#"">" + dt.Rows[i]["lrrq"].ToString().Substring(0, 8) + @"</a></td></tr><tr><td>处方类别</td><td>其他处方</td></tr><tr><td>处方金额</td><td>" + dt.Rows[i]["cfje"].ToString() + @"</td></tr><tr BGCOLOR=""#339ee2""><td colspan=""2"" align=""right""><a href=""MZCFNewDetail.aspx?cfxh=" + dt.Rows[i]["cfxh"].ToString() + "&wid=" + hidwid.Value.ToString() + @""">查看明细&nbsp;&nbsp;&nbsp;</a></td></tr></tbody> </table>";
                    }

                }
            }
            else
            {
                // Reached when the patient exists and passes the check but the batch returns no
                // prescriptions.
                this.InfoList = this.InfoList + @"<table class=""ui-table ui-border-tb""> <thead><tr><th colspan=""2"">没有查询到此病人的相关处方！</th></tr></thead></table>";
            }
        }
        else
        {
            this.InfoList = this.InfoList + @"<table class=""ui-table ui-border-tb""> <thead><tr><th colspan=""2"">没有查询到此病人的相关处方！</th></tr></thead></table>";
        }
    }
}
}

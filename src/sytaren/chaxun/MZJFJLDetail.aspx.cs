/*
 * Shows one outpatient payment record from the hospital HIS database inside WeChat. Page_Load
 * allows the page only in WeChat and reads wid, sjh, cardno, the date range and openid from the
 * query. When openid is missing, it gets one using the account's AppId and AppSecret, and it stops
 * with an alert if none is found. On first load it copies the inputs into hidden fields and fills
 * InfoList through GetMZCFList. It also builds BottomMenu links that carry wid and openid.
 * GetMZCFList confirms the card exists and belongs to openid, then runs one SQL batch that gathers
 * the patient's payments in the range and keeps the row with the requested receipt number.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using String = System.String;
using System.Data.SqlClient;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.WeiXinComm;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class MZJFJLDetail : SelraDex.Web.weixin.WeiXinPage
    {
        /// <summary>
        /// These public string and number fields hold the request values and the HTML fragments
        /// built for the page.
        /// </summary>
        public int wid = 0;
        public string cardno = "";
        public string openid = "";
        public string StartDate = "";
        public string endData = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        public string sjh = "";
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {

            OnlyWeiXinLook();

            wid = MyCommFun.RequestInt("wid");
            sjh = MyCommFun.QueryString("sjh");
            cardno = MyCommFun.QueryString("cardno");
            StartDate = MyCommFun.QueryString("StartDate");
            endData = MyCommFun.QueryString("endData");
            openid = MyCommFun.QueryString("openid");
            SelraDex.Model.wx_userweixin user = bll.GetModel(wid);
            // The query value wins; the AppId/AppSecret lookup runs only when none was passed and
            // the wid matches an account.
            if (openid == "" || openid == null)
            {
                openid = user == null ? "" : MyCommFun.GetOpenId(user.AppId, user.AppSecret);
            }
            if (openid == "")
            {
                // Response.End stops the request here, so none of the later steps run without an
                // openid.
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
            }
            else
            {
                if (!IsPostBack)
                {
                    // The request values are kept in hidden fields, and GetMZCFList reads wid back
                    // from hidwid, which parses because it was written from an int.
                    hidwid.Value = wid.ToString();
                    hidsjh.Value = sjh;
                    hidCardNo.Value = cardno;
                    hidStartDate.Value = StartDate;
                    hidendData.Value = endData;

                    GetMZCFList(hidCardNo.Value.ToString(), hidStartDate.Value.ToString(), hidendData.Value.ToString(), hidsjh.Value.ToString());

                    // The URL-encoded openid still has its apostrophes replaced with %27 because
                    // the link sits inside a single-quoted JavaScript string; a'b becomes a%27b.
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";

                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "\">手机预约</a></li>";

                    // The 微官网 link points to a fixed wid of 3 instead of the request's wid.
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
            }
        }

        private static string SqlSafe(string value)
        {
            // Null becomes an empty string and each apostrophe is doubled, so O'Neil is embedded
            // as 'O''Neil'. Every value placed in the SQL below passes through this.
            return value == null ? "" : value.Replace("'", "''");
        }

        protected void GetMZCFList(string cadno, string start, string end, string sjh)
        {
            // The card lookup uses the page-level cardno field, and the same field is passed to
            // IsOwnCard with openid.
            string tstr = "select * from SF_BRXXK   where cardno = '" + SqlSafe(cardno) + "'";
            DataTable dtk = DbHelperSQL.QueryHIS(tstr, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
            // Unless the card row exists and the ownership check passes, InfoList stays empty and
            // nothing is shown, not even the not-found message.
            if (dtk.Rows.Count > 0 && IsOwnCard(openid, cardno))
            {
                // The batch copies the patient's matching rows from VW_MZBRJSK into a temporary
                // table. The upper bound of the date filter is built in SQL by concatenating '24'
                // onto the end value. Only rows with ybjszt = 2 and jlzt 0 or 1 are kept.
                string strS = @"create table #brjsk  
(  
 sjh  ut_sjh null,  
 hzxm ut_mc32 null,  
 zje  numeric(20,2) null,  
 xjje numeric(20,2) null,  
 qkfs varchar(20) null,  
 qkje numeric(20,2) null,  
 zph varchar(32) null,  
 zpje numeric(20,2) null,  
 yhje numeric(20,2) null,  
 sfzt varchar(20) null,  
 sfrq ut_rq16 null,  
 sflx varchar(20) null  
  
)  
  
select * into #VW_MZBRJSK from VW_MZBRJSK (nolock) where patid='" + SqlSafe(dtk.Rows[0]["patid"].ToString()) + "' and sfrq between '" + SqlSafe(start) + "' and '" + SqlSafe(end) + "' +'24' and ybjszt=2 and jlzt in (0,1)  ";
                // The insert turns the numeric codes into display labels with CASE and joins the
                // payment detail and payment type tables so zph shows the type name when it is
                // 'S'. The final select then keeps only the row whose sjh matches the request.
                strS += @"insert into #brjsk(sjh,hzxm,zje,xjje,qkfs,qkje,zph,zpje,yhje,sfzt,sfrq,sflx)  
select a.sjh,a.hzxm,a.zje,a.xjje,  
  case when a.qkbz = 0 then '未欠款' when a.qkbz = 1 then '记账' when a.qkbz = 2 then '欠款' when a.qkbz = 3 then '扣充值卡'  
  when a.qkbz = 4 then '医院减免' end qkfs,a.qkje ,(case when a.zph ='S' then c.name else '窗口支付' end ) zph,a.zpje,  
  a.yhje,case when a.jlzt = 0 then '正常' when a.jlzt = 1 then '退费' when a.jlzt = 2 then '红冲' end sfzt,  
  a.sfrq,case when a.ghsfbz = 0 then '挂号' when a.ghsfbz = 1 then '收费' when a.ghsfbz = 2 then '家床' end sflx   
  from #VW_MZBRJSK a(nolock) left join YY_PAYDETAILK b(nolock) on a.sjh = b.jssjh  
           left join YY_PAYTYPEK c(nolock) on b.paytype = c.id  
  where a.patid = '" + SqlSafe(dtk.Rows[0]["patid"].ToString()) + "' and a.sfrq between '" + SqlSafe(start) + "' and '" + SqlSafe(end) + "' +'24' and ybjszt = 2 and a.jlzt in (0,1)  order by sfrq desc  " +
 "select * from #brjsk where sjh='" + SqlSafe(sjh) + "' ";
                // The create, select-into and insert statements return no rows, so Tables[0] is
                // the result of the final select on #brjsk.
                DataTable dt = DbHelperSQL.QueryHIS(strS, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        InfoList += " <ul class=\"ui-list ui-list-text ui-border-tb\">";
                        // Each matching row becomes one list with twelve label and value pairs,
                        // and the receipt number is shown in the highlight colour.
                        InfoList += "<li class=\"ui-border-t\" data-href=\"#\"> <div class=\"ui-list-info\" ><h4><font color=\"#339ee2\">收据号</font> </h4></div><div class=\"ui-list-info\"><font color=\"#339ee2\">" + dt.Rows[i]["sjh"].ToString() + "</font></div>";
                        InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4>患者姓名</h4></div><div class=\"ui-list-info\">" + dt.Rows[i]["hzxm"].ToString() + "</div>";
                        InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4> 总金额</h4></div><div class=\"ui-list-info\"> " + dt.Rows[i]["zje"].ToString() + "</div>";
                        InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4> 现金金额</h4></div><div class=\"ui-list-info\"> " + dt.Rows[i]["xjje"].ToString() + "</div>";
                        InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4> 欠款方式</h4></div><div class=\"ui-list-info\"> " + dt.Rows[i]["qkfs"].ToString() + "</div>";
                        InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4> 欠款金额</h4></div><div class=\"ui-list-info\"> " + dt.Rows[i]["qkje"].ToString() + "</div>";
                        InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4> 支票号</h4></div><div class=\"ui-list-info\"> " + dt.Rows[i]["zph"].ToString() + "</div>";
                        InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4> 支票金额</h4></div><div class=\"ui-list-info\"> " + dt.Rows[i]["zpje"].ToString() + "</div>";
                        InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4> 优惠金额</h4></div><div class=\"ui-list-info\"> " + dt.Rows[i]["yhje"].ToString() + "</div>";
                        InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4>收费状态</h4> </div><div class=\"ui-list-info\">" + dt.Rows[i]["sfzt"].ToString() + "</div>";
                        InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4>收费日期</h4> </div><div class=\"ui-list-info\">" + dt.Rows[i]["sfrq"].ToString() + "</div>";
                        InfoList += " </li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4>收费类型</h4></div><div class=\"ui-list-info\">" + dt.Rows[i]["sflx"].ToString() + "</div></li></ul>";


                    }
                }
                else
                {
                    // This message appears only when the card is valid and owned but no payment in
                    // the range has the requested receipt number.
                    InfoList += " <ul class=\"ui-list ui-list-text ui-border-tb\">";
                    InfoList += "<li class=\"ui-border-t\"> <div class=\"ui-list-info\"><h4>无法找到缴费明细...</h4></div><div class=\"ui-list-info\"></div></li></ul>";

                }
            }

        }
    }
}

/*
 * Shows the unsettled deposit records for one inpatient stay (syxh) as a list of small HTML
 * tables, and builds a bottom menu of links. Page_Load resolves openid on every request and stops
 * the page if none is found. On first load it stores wid and syxh in hidden fields and calls
 * GetYYJ. GetYYJ first confirms that the stay's card belongs to this openid, then runs one T-SQL
 * batch that returns either a two-column message row or the deposit rows. It decides which of the
 * two it got by counting the columns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Common;
using SelraDex.Web.weixin;
using SelraDex.Model;

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class ZYYJJDetail : WeiXinPage
    {
        #region 属性
        public int wid = 0;
        /// <summary>
        /// The stay serial number from the query string; GetYYJ receives it through hidsyxh rather
        /// than reading this field.
        /// </summary>
        public string syxh = "";
        public string openid = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        /// <summary>
        /// Both fields are HTML fragments built up by string concatenation; they stay empty on
        /// postbacks because they are filled only on first load.
        /// </summary>
        public string InfoList = "";
        public string BottomMenu = "";
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            syxh = MyCommFun.QueryString("syxh");
            openid = MyCommFun.QueryString("openid");
            SelraDex.Model.wx_userweixin model = bll.GetModel(wid);
            if (openid == "" || openid == null)
                openid = model == null ? "" : MyCommFun.GetOpenId(model.AppId, model.AppSecret);
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();

            }
            else
            {
                // The openid check above runs on every request, but the deposit list and the menu
                // are built only on the first load.
                if (!IsPostBack)
                {
                    hidwid.Value = wid.ToString();
                    hidsyxh.Value = syxh;
                    GetYYJ(hidsyxh.Value.ToString());
                    //底部菜单
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
            }
        }

        protected void GetYYJ(string syxh)
        {
            // Parameterized lookup of the card number (blh) for this stay, used only for the
            // ownership check below.
            DataTable stay = DbHelperSQL.QueryHIS("select blh from ZY_BRSYK where syxh=@syxh", wid, "HIS", new SqlParameter("@syxh", syxh)).Tables[0];
            // When no stay row exists or IsOwnCard rejects the openid/blh pair, syxh is blanked,
            // so the batch matches no admission and returns its not-in-hospital message.
            if (stay.Rows.Count == 0 || !IsOwnCard(openid, stay.Rows[0]["blh"].ToString()))
            {
                syxh = "";
            }
            syxh = syxh.Replace("'", "''");
            // The batch returns early with a two-column row ('F', message) when the stay is not
            // current (brzt 3, 8 or 9) or has no rows with jszt = 0. Otherwise it fills #yjjxx,
            // where the amount is round(jje - dje, 2), for example 1000 - 200 gives 800, and czlb
            // and jlzt codes become text labels. It then selects the eight-column table.
            string basesql = @"if not exists(select 1 from ZY_BRSYK(NOLOCK) where syxh = '" + syxh + @"' and brzt not in (3,8,9))  
 begin  
 select 'F','此病人没有在院！'  
 return  
end  
  
if not exists(select 1 from ZYB_BRYJK (nolock) where syxh = '" + syxh + @"' and jszt = 0)  
 begin  
 select 'F','此病人暂时还没有充值预交金！'  
 return  
end  
create table #yjjxx  
(  
 xh ut_xh12 null,  
 fph  int null,  
 lrrq ut_rq16 null,  
 yjje ut_money null,  
 zffs varchar(50) null,  
 czlb varchar(50) null,  
 jlzt varchar(50) null,  
 memo varchar(100)  
  
)  
  
insert into #yjjxx(xh,fph,lrrq,yjje,zffs,czlb,jlzt,memo)  
select xh,fph,lrrq,round(jje-dje,2) yjje,b.name zffs,  
case czlb when 0 then '预交金收' when 1 then '预交金红冲' when 2 then '结算收退款'  when 3 then '在院结算结转' when 4 then '取消结算结转' when 5 then '取消结算红冲'  when 6 then '取消结算收退' when 8 then '结算收入' when 9 then '取消结算收入' else '' end czlb  
,case a.jlzt when 0 then '正常' when 1 then '被红冲'when 2 then '作废' else '其他' end jlzt,a.memo  
from ZYB_BRYJK a(nolock) left join YY_ZFFSK b(nolock) on a.zffs = b.id  
where syxh = '" + syxh + @"' and jszt = 0   
order by a.lrrq desc  
if @@ROWCOUNT = 0  
begin  
 select 'F','此病人暂时还没有充值预交金！'  
 return  
end  
  
select  *from #yjjxx ";

            DataTable basedt = DbHelperSQL.QueryHIS(basesql, System.Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
            // The message row has exactly two columns and #yjjxx has eight, so more than two
            // columns means real deposit rows were returned.
            if (basedt.Columns.Count > 2)
            {
                for (int i = 0; i < basedt.Rows.Count; i++)
                {
                    // Only the first eight characters of lrrq are shown; a value shorter than
                    // eight characters makes Substring throw.
                    InfoList += @"<table class=""ui-table ui-border-tb""><thead><tr><th><font color=""#339ee2"">发票号</font></th><th><font color=""#339ee2"">" + basedt.Rows[i]["fph"].ToString() + @"</font></th><th><font color=""#339ee2"">日期</font></th><th><font color=""#339ee2"">" + basedt.Rows[i]["lrrq"].ToString().Substring(0, 8) + @"</font></th></tr><tr><th>金额</th><th>类型</th><th>状态</th><th>备注</th></tr></thead><tbody><tr><td>" + basedt.Rows[i]["yjje"].ToString() + "</td><td>" + basedt.Rows[i]["czlb"].ToString() + "</td><td>" + basedt.Rows[i]["jlzt"].ToString() + "</td><td>" + basedt.Rows[i]["memo"].ToString() + "</td></tr></tbody></table>";
                }
            }
            else
            {
                // Column 1 of the message row holds the text, such as the not-in-hospital or
                // no-deposit notice.
                InfoList = InfoList + "<table class=\"ui-table ui-border-tb\"><thead><tr><th><font color=\"#339ee2\">" + basedt.Rows[0][1].ToString() + "</font></th></tr></thead></table>";
            }
        }
    }
}

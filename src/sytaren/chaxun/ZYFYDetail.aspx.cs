/*
 * Builds an HTML list of one day's charge totals for one stay, grouped by b.name. Page_Load reads
 * wid, openid, cardno and StartDate from the request and copies them into hidden fields on first
 * load. It then calls GetFYQD, which looks up the ZY_BRSYK row whose syxh equals cardno and checks
 * IsOwnCard against that row's blh. If the check passes, it fills InfoList from a grouped query on
 * VW_BRFYMXK, or from ZY_NBRFYMXK when the first query finds nothing. BottomMenu is a fixed
 * four-link menu, and both strings stay empty if the stay row is missing or IsOwnCard returns
 * false.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.WeiXinComm;
using SelraDex.Common;
using SelraDex.DBUtility;
using System.Data;

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class ZYFYDetail : SelraDex.Web.weixin.WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string cardno = "";
        public string StartDate = "";
        /// <summary>
        /// Built only by appending; ASP.NET makes a new page instance per request, so each request
        /// starts from "".
        /// </summary>
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before any parameter is read, so whatever it checks comes before every database
            // query.
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardno = MyCommFun.QueryString("cardno");
            StartDate = MyCommFun.QueryString("StartDate");
            // GetFYQD and the menu run only on first load; on a postback both strings stay empty.
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidCardNo.Value = cardno;
                hidStartDate.Value = StartDate;


                // The hidden fields must be set first, because GetFYQD parses hidwid.Value to
                // choose the HIS connection.
                GetFYQD(hidCardNo.Value.ToString(), hidStartDate.Value.ToString());

                // Three layers, innermost first: URL-encode for the query string,
                // JavaScript-string-encode because it sits in a single-quoted literal, then
                // HTML-attribute-encode because that script is inside onclick.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + ScriptUrlParam(hidopenid.Value.ToString()) + "&wid=" + ScriptUrlParam(hidwid.Value.ToString()) + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + UrlParam(hidwid.Value.ToString()) + "\">立即通话</a></li>";
                // wid is an int, so it is appended without encoding.
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "\">手机预约</a></li>";
                // This link is fixed and carries neither the request's wid nor its openid.
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Null becomes ""; each quote is doubled so the value stays inside a quoted T-SQL
            // literal, e.g. a'b becomes a''b.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 编码写入HTML属性中的URL参数值
        /// </summary>
        private static string UrlParam(string value)
        {
            // A null value becomes ""; e.g. "a b&c" is URL-encoded to a+b%26c, which then passes
            // the attribute encoding unchanged.
            return HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(value ?? ""));
        }

        /// <summary>
        /// 编码写入脚本字符串中的URL参数值
        /// </summary>
        private static string ScriptUrlParam(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value ?? "")));
        }

        /// <summary>
        /// 获取已扣费用明细列表
        /// </summary>
        /// <param name="syxh">住院号</param>
        /// <param name="start">收费日期</param>
        protected void GetFYQD(string syxh, string start)
        {
            // Only the first matching row is used below, for blh and syxh.
            string epassql = "select * from ZY_BRSYK   where syxh = '" + SqlText(cardno) + "'";
            DataTable dsepro = DbHelperSQL.QueryHIS(epassql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
            // && short-circuits, so Rows[0] is read only when a row exists.
            if (dsepro.Rows.Count > 0 && IsOwnCard(openid, dsepro.Rows[0]["blh"].ToString()))
            {
                #region 住院
                // The batch inserts one row per b.name with its summed zje, leaving the other
                // columns blank or zero. The date test compares strings: for a start value D, the
                // range runs from D to D followed by '24', so every zxrq that begins with D and
                // continues with an hour from 00 to 23 sorts inside it.
                string sql1 = @"
create table #fyqdxx  
(  
 xh varchar(30) null,  
 zxrq ut_rq16 null,  
 dxmmc ut_mc32 null,  
 ypdm ut_xmdm null,  
 ypmc ut_mc64 null,  
 zxksmc ut_mc64 null,  
 ypdj ut_money null,  
 ypsl ut_sl10 null,  
 yhdj ut_money null,  
 zje ut_money null,  
 ypgg ut_mc32 null,  
 ypdw ut_unit null,  
 fylb varchar(30) null  
  
)  
  
insert into #fyqdxx(xh,zxrq,dxmmc,ypdm,ypmc,zxksmc,ypdj,ypsl,yhdj,zje,ypgg,ypdw,fylb)  
select '','',b.name dxmmc,'','','' zxksmc,0 ypdj,  
0 AS ypsl,0 AS yhdj,SUM(a.zje),'','',''  fylb  
  
  
from VW_BRFYMXK a(nolock) left join YY_SFDXMK b(nolock) on a.dxmdm = b.id  
           left join YY_KSBMK  c(nolock) on a.zxks = c.id  
where syxh = '" + SqlText(dsepro.Rows[0]["syxh"].ToString()) + "' and zxrq between '" + SqlText(start) + @"' and '" + SqlText(start) + @"' +'24'  GROUP BY b.name";
                // @@ROWCOUNT is the INSERT's count. With zero rows the batch returns a two-column
                // flag and message and stops. Otherwise it returns the grouped rows plus a final
                // 合计： row whose zje is the sum of all groups.
                sql1 += @"            
if @@ROWCOUNT = 0  
begin  
 select 'F','没有找到此次住院的费用明细！'  
 return  
end  
  
  
select xh,zxrq,dxmmc,ypdm,ypmc,zxksmc,ypdj,ypsl,yhdj,zje,ypgg,ypdw,fylb from #fyqdxx  
union all  
select null,null,'合计：',null,null,null,null,null,null,SUM(zje),null,null,null from #fyqdxx    ";
                DataTable dtt = DbHelperSQL.QueryHIS(sql1, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];

                // More than two columns means the detail rows came back, not the two-column
                // message.
                if (dtt.Columns.Count > 2)
                {
                    InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">" + HttpUtility.HtmlEncode(start) + "日住院费用明细</font></h4></div></li>";

                    for (int i = 0; i < dtt.Rows.Count; i++)
                    {
                        // Drops the last two characters of zje's text; e.g. 123.4500 becomes
                        // 123.45.
                        string a = dtt.Rows[i]["zje"].ToString().Substring(0, dtt.Rows[i]["zje"].ToString().Length - 2);


                        // ypmc is blank in every grouped row, so the heading shows [dxmmc]; the
                        // total row shows [合计：].
                        InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4>" + dtt.Rows[i]["ypmc"].ToString() + "[" + dtt.Rows[i]["dxmmc"].ToString() + "]</h4></div><div class=\"ui-list-action\">" + a + "</div></li>";




                    }


                }
                else
                {
                    // Same batch against ZY_NBRFYMXK with its own temp-table name, reached only
                    // when the first batch returned its message.
                    string sql3 = @"create table #fyqdxxls  
(  
 xh ut_xh12 null,  
 zxrq ut_rq16 null,  
 dxmmc ut_mc32 null,  
 ypdm ut_xmdm null,  
 ypmc ut_mc64 null,  
 zxksmc ut_mc64 null,  
 ypdj ut_money null,  
 ypsl ut_sl10 null,  
 yhdj ut_money null,  
 zje ut_money null,  
 ypgg ut_mc32 null,  
 ypdw ut_unit null,  
 fylb varchar(30) null  
  
)  
  
insert into #fyqdxxls(xh,zxrq,dxmmc,ypdm,ypmc,zxksmc,ypdj,ypsl,yhdj,zje,ypgg,ypdw,fylb)  
select '','',b.name dxmmc,'','','' zxksmc,0 ypdj,  
0 AS ypsl,0 AS yhdj,SUM(a.zje),'','',''  fylb  
  
  
from ZY_NBRFYMXK a(nolock) left join YY_SFDXMK b(nolock) on a.dxmdm = b.id  
           left join YY_KSBMK  c(nolock) on a.zxks = c.id   
where syxh = '" + SqlText(dsepro.Rows[0]["syxh"].ToString()) + "' and zxrq between '" + SqlText(start) + @"' and '" + SqlText(start) + @"' +'24'  GROUP BY b.name";
                    sql3 += @"            
if @@ROWCOUNT = 0  
begin  
 select 'F','没有找到此次住院的费用明细！'  
 return  
end  
  
  
select xh,zxrq,dxmmc,ypdm,ypmc,zxksmc,ypdj,ypsl,yhdj,zje,ypgg,ypdw,fylb from #fyqdxxls  
union all  
select null,null,'合计：',null,null,null,null,null,null,SUM(zje),null,null,null from #fyqdxxls  ";
                    DataTable dty = DbHelperSQL.QueryHIS(sql3, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];

                    if (dty.Columns.Count > 2)
                    {
                        InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">" + HttpUtility.HtmlEncode(start) + "日住院费用明细</font></h4></div></li>";

                        for (int i = 0; i < dty.Rows.Count; i++)
                        {
                            string a = dty.Rows[i]["zje"].ToString().Substring(0, dty.Rows[i]["zje"].ToString().Length - 2);


                            InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4>" + dty.Rows[i]["ypmc"].ToString() + "[" + dty.Rows[i]["dxmmc"].ToString() + "]</h4></div><div class=\"ui-list-action\">" + a + "</div></li>";




                        }
                    }
                    else {
                        // Both batches return the same message text, so column 1 of the first
                        // result's single row is shown.
                        InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4>" + dtt.Rows[0][1].ToString() + "</h4></div></li>";
                    }

                }
                #endregion
            }

        }
    }
}

/*
 * The page derives from WeiXinPage and lists payment records for a card number and date range
 * taken from the query string. Page_Load copies the inputs into hidden fields and builds the
 * bottom-menu links. GetMZCFList looks up the card in SF_BRXXK and continues only when a row
 * exists and IsOwnCard(openid, cardno) passes. It then runs one SQL batch that fills a temp table
 * and selects from it. Each result row becomes a small HTML table appended to InfoList, linking to
 * MZJFJLDetail.aspx with the same values plus sjh. Values placed in URLs go through UrlArg, and
 * values placed in SQL have their single quotes doubled.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;
using System.Data;
using SelraDex.DBUtility;
using Newtonsoft.Json;
namespace SelraDex.Web.sytaren.chaxun
{
	public class MZJFJL : SelraDex.Web.weixin.WeiXinPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected HiddenField hidwid;
		protected HiddenField hidopenid;
		protected HiddenField hidCardNo;
		protected HiddenField hidStartDate;
		protected HiddenField hidendData;
		public string openid = "";
		public int wid = 0;
		public string cardno = "";
		public string StartDate = "";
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
				// Inside GetMZCFList, the card lookup and the ownership check read the cardno
				// field rather than the cadno parameter.
				GetMZCFList(hidCardNo.Value.ToString(), hidStartDate.Value.ToString(), hidendData.Value.ToString());

				// The openid is placed inside a single-quoted JavaScript string in onclick, so it
				// goes through UrlArg.
				BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + UrlArg(hidopenid.Value.ToString()) + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
				BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
				BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlArg(openid) + "\">手机预约</a></li>";
				BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
			}
		}

		/// <summary>
		/// HttpUtility.UrlEncode leaves apostrophes as they are, so they are replaced afterwards to
		/// keep the value from closing a single-quoted string. For example, "a b'c" becomes
		/// "a+b%27c". A null value becomes empty text.
		/// </summary>
		private static string UrlArg(string s)
		{
			return HttpUtility.UrlEncode(s ?? "").Replace("'", "%27");
		}

		protected void GetMZCFList(string cadno, string start, string end)
		{
			string  sql = "select * from SF_BRXXK   where cardno = '" + (cardno ?? "").Replace("'", "''") + "'";      
			DataTable dt =DbHelperSQL.QueryHIS(sql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
		    // If either condition fails, InfoList stays empty. The "no records" message appears
		    // only when this check passes and the batch returns no rows.
		    if(dt.Rows.Count>0 && IsOwnCard(openid, cardno)){
		        string safeStart = (start ?? "").Replace("'", "''");
		        string safeEnd = (end ?? "").Replace("'", "''");
		        // In SQL, '...' + '24' concatenates, so the upper bound of each BETWEEN is the end
		        // text with "24" appended. Of the batch's statements, only the final select
		        // returns rows, so Tables[0] holds #brjsk.
		        string mysql ="create table #brjsk  \r\n" +
"(  \r\n " +
" sjh  ut_sjh null,  \r\n " +
" hzxm ut_mc32 null,  \r\n " +
" zje  numeric(20,2) null,  \r\n " +
" xjje numeric(20,2) null,  \r\n " +
" qkfs varchar(20) null,  \r\n " +
" qkje numeric(20,2) null,  \r\n " +
" zph varchar(32) null,  \r\n " +
" zpje numeric(20,2) null,  \r\n " +
" yhje numeric(20,2) null,  \r\n " +
" sfzt varchar(20) null,  \r\n " +
" sfrq ut_rq16 null,  \r\n " +
" sflx varchar(20) null  \r\n  \r\n" +
")  \r\n  \r\n" +
"select * into #VW_MZBRJSK from VW_MZBRJSK (nolock) where patid='"+dt.Rows[0]["patid"].ToString()+"' and sfrq between '" + safeStart +"' and '" + safeEnd + "' +'24' and ybjszt=2 and jlzt in (0,1)  ";
			            // CASE expressions turn the qkbz, jlzt and ghsfbz codes into display text.
			            // A zph of 'S' shows the payment type name from the joined tables. The
			            // left join to YY_PAYDETAILK yields one row per matching detail row. Rows
			            // are sorted by sfrq, newest first.
			            mysql += "insert into #brjsk(sjh,hzxm,zje,xjje,qkfs,qkje,zph,zpje,yhje,sfzt,sfrq,sflx)  \r\n" +
			 "select a.sjh,a.hzxm,a.zje,a.xjje,  \r\n  " +
			 " case when a.qkbz = 0 then '未欠款' when a.qkbz = 1 then '记账' when a.qkbz = 2 then '欠款' when a.qkbz = 3 then '扣充值卡'  \r\n" +
			 "  when a.qkbz = 4 then '医院减免' end qkfs,a.qkje ,(case when a.zph ='S' then c.name else '窗口支付' end ) zph,a.zpje,  \r\n  " +
			 " a.yhje,case when a.jlzt = 0 then '正常' when a.jlzt = 1 then '退费' when a.jlzt = 2 then '红冲' end sfzt,  \r\n" + 
			 "  a.sfrq,case when a.ghsfbz = 0 then '挂号' when a.ghsfbz = 1 then '收费' when a.ghsfbz = 2 then '加床' end sflx   \r\n " +
			 " from #VW_MZBRJSK a(nolock) left join YY_PAYDETAILK b(nolock) on a.sjh = b.jssjh  \r\n" +
			 "           left join YY_PAYTYPEK c(nolock) on b.paytype = c.id  \r\n" +
			 "  where a.patid = '"+dt.Rows[0]["patid"].ToString()+"' and a.sfrq between '" + safeStart + "' and '" + safeEnd +"' +'24' and ybjszt = 2 and a.jlzt in (0,1)  order by sfrq desc  select * from #brjsk  ";
			        DataTable m_cf= DbHelperSQL.QueryHIS(mysql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
			        if(m_cf.Rows.Count>0){
			            for (int i = 0; i < m_cf.Rows.Count; i++)
                        {
                            // Each record gets its own table. The receipt link carries the
                            // original filter values forward so the detail page can reapply them.
                            InfoList += " <table class=\"ui-table ui-border-tb\"><thead><tr><th><font color=\"#339ee2\">收据号</font></th><th colspan=\"2\"><a href=\"MZJFJLDetail.aspx?wid="
                                       + hidwid.Value.ToString() + "&cardno=" + UrlArg(hidCardNo.Value.ToString()) + "&StartDate=" + UrlArg(hidStartDate.Value.ToString()) + "&endData=" + UrlArg(hidendData.Value.ToString()) + "&sjh=" + m_cf.Rows[i]["sjh"].ToString()
                                       + "&openid=" + UrlArg(hidopenid.Value.ToString()) + "\">" + m_cf.Rows[i]["sjh"].ToString() + "</a></th></tr>";
                            InfoList += "<tr><th><font color=\"#339ee2\">收费类型</font></th><th><font color=\"#339ee2\">总金额</font></th><th><font color=\"#339ee2\">收费状态</font></th></tr>";
                            InfoList += " </thead><tbody><tr>";
                            InfoList += "<td>" + m_cf.Rows[i]["sflx"].ToString() + "</td><td>" + m_cf.Rows[i]["zje"].ToString() + "</td><td>" + m_cf.Rows[i]["sfzt"].ToString() + "</td></tr></tbody></table>";
                        }

			        }else{
			            // This message appears only for a known, owned card whose query returned
			            // no rows.
			            InfoList += "<table class=\"ui-table ui-border-tb\"> <thead><tr><th colspan=\"2\">没有查询到此病人的扣费记录！</th></tr></thead></table>";
			        }
		    }
		}
	}
}

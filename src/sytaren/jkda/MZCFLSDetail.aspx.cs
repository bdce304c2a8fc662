/*
 * The page derives from WeiXinPage and shows one outpatient visit selected by the xh query value:
 * visit date, department, doctor, diagnoses and prescription lines. GetJJDetail joins GH_NGHZDK to
 * SF_BRXXK to get the card number and continues only when IsOwnCard(openid, cardno) passes;
 * otherwise it emits a header saying nothing was found. Diagnoses come from SF_YS_NMZBLZDK by the
 * same xh. Prescription lines are reached through SF_BRJSK, SF_NMZCFK and SF_NCFMXK using the
 * visit row's jssjh. The output is table markup accumulated in InfoList.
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
namespace SelraDex.Web.sytaren.jkda
{
	public class MZCFLSDetail : SelraDex.Web.weixin.WeiXinPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected HiddenField hidwid;
		protected HiddenField hidopenid;
		protected HiddenField hidjcid;
		public string openid = "";
		public int wid = 0;
		public string patid = "";
        public string xh = "";
        public string jssjh = "";
		public string InfoList = "";
		public string BottomMenu = "";
		protected void Page_Load(object sender, EventArgs e)
		{
			OnlyWeiXinLook();
			wid = MyCommFun.RequestInt("wid");
			openid = MyCommFun.QueryString("openid");
			patid = MyCommFun.QueryString("patid");
            xh = MyCommFun.QueryString("xh");
            jssjh = MyCommFun.QueryString("jssjh");
			if (!IsPostBack)
			{
				hidopenid.Value = openid;
				hidwid.Value = wid.ToString();
				// xh is kept in hidjcid, and GetJJDetail receives it from that field.
				hidjcid.Value = xh;
                GetJJDetail(hidjcid.Value.ToString());
				// In onclick the openid is URL-encoded and then JavaScript-string-encoded because
				// it sits in single quotes. In the href below it is URL-encoded and then
				// HTML-attribute-encoded.
				BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(hidopenid.Value.ToString())) + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
				BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
				BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(openid)) + "\">手机预约</a></li>";
				BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
			}
		}
		protected void GetJJDetail(string xh)
		{
		    // The escaped value is reused by both queries that filter on xh.
		    string safeXh = (xh ?? "").Replace("'", "''");
		    string sql="select v.*,b.cardno from THIS4_HIS.dbo.GH_NGHZDK AS v,SF_BRXXK AS b where v.patid=b.patid and v.xh='"+safeXh+"'";
            	DataTable dt = DbHelperSQL.QueryHIS(sql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
		    // Ownership is checked against the card number joined from SF_BRXXK, not against any
		    // value from the request.
		    if(dt.Rows.Count>0 && IsOwnCard(openid, dt.Rows[0]["cardno"].ToString())){
                InfoList += "  <thead><tr><th colspan=\"2\"><font color=\"#339ee2\">门诊就诊信息</font> </th></tr></thead>";
                InfoList += " <tbody><tr> <td><font color=\"#339ee2\"><b>就诊日期</b></font></td><td>" + dt.Rows[0]["ghrq"].ToString() + "</td></tr>";
                InfoList += " <tr><td><font color=\"#339ee2\"><b>就诊科室</b></font></td><td>"+dt.Rows[0]["ksmc"].ToString()+"</td></tr>";
                InfoList += " <tr><td><font color=\"#339ee2\"><b>就诊医生</b></font></td><td>"+dt.Rows[0]["ysmc"].ToString()+"</td></tr>";
		        string  sql1="SELECT * FROM  THIS4_HIS.dbo.SF_YS_NMZBLZDK WHERE ghxh='"+safeXh+"'";
            	DataTable dt1 = DbHelperSQL.QueryHIS(sql1, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                if (dt1.Rows.Count > 0)
                {
                    // The rowspan equals the number of diagnoses so that the label cell spans them
                    // all. The first diagnosis shares the label's row, and each later one gets a
                    // row of its own. For example, 3 diagnoses give a rowspan of 3 and three rows.
                    InfoList += " <tr><td  rowspan=\"" + dt1.Rows.Count + "\"> <font color=\"#339ee2\"><b>门诊诊断</b></font></td>";
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            InfoList += "<td> " + dt1.Rows[0]["zdmc"].ToString() + "</td></tr>";
                        }
                        else
                        {
                            InfoList += " <tr><td> " + dt1.Rows[i]["zdmc"].ToString() + "</td></tr>";
                        }
                    }
                    // Prescription lines are looked up only when at least one diagnosis exists.
                    // With no diagnoses, only the "none" row is written.
                    InfoList += "  <tr><td  colspan=\"2\"><font color=\"#339ee2\"><b>处方信息</b></font></td></tr>";
                    // The nested INs go from settlement rows whose ghsjh equals the visit's jssjh,
                    // to their prescriptions, and then to those prescriptions' detail lines.
                    string sql2 = "SELECT * FROM THIS4_HIS.dbo.SF_NCFMXK WHERE cfxh in (select xh from THIS4_HIS.dbo.SF_NMZCFK WHERE jssjh in (SELECT sjh FROM  THIS4_HIS.dbo.SF_BRJSK WHERE ghsjh='"+dt.Rows[0]["jssjh"].ToString()+"' ))";
                    DataTable dt2 = DbHelperSQL.QueryHIS(sql2, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (dt2.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt2.Rows.Count; i++)
                        {
                            // Quantity and unit are joined with no separator, so "2" and "box"
                            // display as "2box".
                            InfoList += " <tr><td> <b>" + dt2.Rows[i]["ypmc"].ToString() + "</b></td><td> " + dt2.Rows[i]["ypsl"].ToString() + dt2.Rows[i]["ypdw"].ToString() + "</td></tr>";
                            
                        }
                    }else{
                        InfoList += "  <tr><td  colspan=\"2\"><b>无处方信息</b></td></tr>";
                    }
                }
                else
                {
                    InfoList += " <tr><td> <font color=\"#339ee2\"><b>门诊诊断</b></font></td><td>无</td></tr>";
                }
                InfoList += "</tbody>";
		    }else{
		         InfoList += " <thead><tr><th><font color=\"#339ee2\">没有查询到相关信息</font></th></tr></thead>";
		    }
		}
	}
}

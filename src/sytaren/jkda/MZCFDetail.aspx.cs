/*
 * Shows one outpatient visit to a WeChat user. Page_Load reads query values, stores wid, openid
 * and xh in hidden fields on first load, and calls GetJJDetail. GetJJDetail builds an HTML table
 * string in InfoList from HIS views, using hidwid for every query. It therefore has to run after
 * the hidden fields are set. Details appear only when IsOwnCard accepts the visit's card for
 * openid. BottomMenu holds the footer links.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.Web.UI;
using SelraDex.Templates;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Model;
using Senparc.Weixin.MP.AdvancedAPIs;
using LitJson;

namespace SelraDex.Web.sytaren.jkda
{
    public class MZCFDetail : SelraDex.Web.weixin.WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.HiddenField hidwid;
        protected System.Web.UI.WebControls.HiddenField hidopenid;
        protected System.Web.UI.WebControls.HiddenField hidjcid;
        public string openid ="";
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

             // On postback nothing is rebuilt, so InfoList and BottomMenu stay at their empty
             // initial values.
             if (!this.IsPostBack)
             {
                 hidopenid.Value = openid;
                 hidwid.Value = wid.ToString();
                 hidjcid.Value = xh;
                 GetJJDetail(hidjcid.Value.ToString());
                 // openid is URL-encoded and then escaped as a JavaScript string, because it sits
                 // inside an inline onclick.
                 this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(hidopenid.Value.ToString())) + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                 this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                 this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                 this.BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
             }
        }

        /// <summary>
        /// Fills InfoList with one visit's date, department, doctor, diagnoses and prescription
        /// lines, or with a "no information" header.
        /// </summary>
        protected void GetJJDetail(string xh)
        {
            long xhValue;
            // Non-numeric xh such as "12a" or an empty value becomes "0", so only digits reach the
            // SQL text.
            string safeXh = long.TryParse(xh, out xhValue) ? xhValue.ToString() : "0";
            string strsql = "select v.*,b.cardno from VW_GHZDK AS v,SF_BRXXK AS b where v.patid=b.patid and v.xh=" + safeXh + "";
            DataTable dtdetail = DbHelperSQL.QueryHIS(strsql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];

            // The card number comes from SF_BRXXK joined on patid. When there is no row, or the
            // card is not the user's own, only the "nothing found" header is produced.
            if (dtdetail.Rows.Count > 0 && IsOwnCard(openid, dtdetail.Rows[0]["cardno"].ToString()))
            {               
                    this.InfoList += "  <thead><tr><th colspan=\"2\"><font color=\"#339ee2\">门诊就诊信息</font> </th></tr></thead>";
                    this.InfoList += " <tbody><tr> <td><font color=\"#339ee2\"><b>就诊日期</b></font></td><td>" + dtdetail.Rows[0]["ghrq"].ToString() + "</td></tr>";
                    this.InfoList += " <tr><td><font color=\"#339ee2\"><b>就诊科室</b></font></td><td>" + dtdetail.Rows[0]["ksmc"].ToString() + "</td></tr>";
                    this.InfoList += " <tr><td><font color=\"#339ee2\"><b>就诊医生</b></font></td><td>" + dtdetail.Rows[0]["ysmc"].ToString() + "</td></tr>";
                    // Diagnoses are matched on ghxh equal to the visit's xh.
                    string strdtzs = "SELECT * FROM  VW_MZBLZDK WHERE ghxh=" + safeXh + "";
                    DataTable dtzdzs=DbHelperSQL.QueryHIS(strdtzs, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (dtzdzs.Rows.Count > 0)
                    {
                        // rowspan equals the number of diagnoses, so the label spans them all.
                        // With 3 diagnoses, the first shares the label row and the other two get
                        // rows of their own.
                        this.InfoList += " <tr><td  rowspan=\"" + dtzdzs.Rows.Count + "\"> <font color=\"#339ee2\"><b>门诊诊断</b></font></td>";
                        for (int j = 0; j < dtzdzs.Rows.Count; j++)
                        { 
                            if(j==0)
                            {
                                this.InfoList += "<td> " + dtzdzs.Rows[j]["zdmc"].ToString() + "</td></tr>";
                            }
                            else
                            {
                                this.InfoList += " <tr><td> " + dtzdzs.Rows[j]["zdmc"].ToString() + "</td></tr>";
                            }
                        }
                        // Prescriptions are only looked up when at least one diagnosis exists.
                        // With none, the table shows 无 and no prescription section.
                        this.InfoList += "  <tr><td  colspan=\"2\"><font color=\"#339ee2\"><b>处方信息</b></font></td></tr>";
                        // The query chains from the visit's jssjh: VW_MZBRJSK rows with that ghsjh
                        // give sjh values, those match VW_MZCFK jssjh to give xh values, and those
                        // pick the VW_MZCFMXK lines by cfxh.
                        string strcfxx = "SELECT * FROM VW_MZCFMXK WHERE cfxh in (select xh from VW_MZCFK WHERE jssjh in (SELECT sjh FROM  VW_MZBRJSK WHERE ghsjh='" + dtdetail.Rows[0]["jssjh"].ToString() + "' ))";
                        DataTable dtcfxx = DbHelperSQL.QueryHIS(strcfxx, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                        if (dtcfxx.Rows.Count > 0)
                        {
                            for (int i=0;i<dtcfxx.Rows.Count;i++)
                            {
                                // Quantity and unit are joined directly: ypsl "2" and ypdw "盒"
                                // show as "2盒".
                                this.InfoList += " <tr><td> <b>" + dtcfxx.Rows[i]["ypmc"].ToString() + "</b></td><td> " + dtcfxx.Rows[i]["ypsl"].ToString() + dtcfxx.Rows[i]["ypdw"].ToString() + "</td></tr>";
                            }
                        }
                        else
                        {
                            this.InfoList += "  <tr><td  colspan=\"2\"><b>无处方信息</b></td></tr>";
                        }
                    }
                    else
                    {
                        this.InfoList += " <tr><td> <font color=\"#339ee2\"><b>门诊诊断</b></font></td><td>无</td></tr>";
                    }
                
                // Closes the tbody opened with the visit-date row.
                this.InfoList += "</tbody>";
            }
            else
            {
                this.InfoList += " <thead><tr><th><font color=\"#339ee2\">没有查询到相关信息</font></th></tr></thead>";
                
            }

        }
    }
}

/*
 * Lists departments that have bookable slots on a date. Page_Load takes dtime from the query
 * string, or tomorrow if it is missing, and rebuilds the list on every request. GetAllKS selects
 * wid '3' departments with a non-empty bclx and at least one YY_YYXXB row whose shijian equals
 * that date. GetDeptList turns the result into links to DLYSList.aspx. BottomMenu is built on
 * first load only.
 */
using System;
using System.Data;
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

namespace SelraDex.Web.sytaren.yyxx
{
    public class DLYYKS : SelraDex.Web.weixin.WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        public string openid = "";
        public string InfoList = "";
        public int wid = 0;
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            string strdate = Request.QueryString["dtime"];
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");



            if (!string.IsNullOrEmpty(strdate))
            {
                // GetAllKS reformats dtime through Convert.ToDateTime, which throws on text it
                // cannot parse. The raw dtime is passed on unchanged as zxrq.
                GetDeptList(strdate, GetAllKS(strdate));
            }
            else
            {
                // The default date is formatted twice: "yyyyMMdd" for the links and "yyyy-MM-dd"
                // for the query.
                GetDeptList(DateTime.Now.AddDays(1).ToString("yyyyMMdd"), GetAllKS(DateTime.Now.AddDays(1).ToString("yyyy-MM-dd")));
            }
            if (!IsPostBack)
            {
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(openid)) + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        #region 获取可预约的科室
        protected DataTable GetAllKS(string cxrq)
        {
            // The department filter uses a literal wid '3', not the wid field, and compares
            // shijian with a "yyyy-MM-dd" string.
            string strsql = "SELECT id,wid,kscode,ksmc,kslogo,kslogo1,kslogo2,kscontent,parentid,isdel,sort_id,class_layer,kswz,kslxdh,bclx  FROM  YY_KSGL WHERE  wid='3' and bclx!='' and id in ((SELECT   distinct   ksid  FROM         dbo.YY_YYXXB where shijian='" + Convert.ToDateTime(cxrq).ToString("yyyy-MM-dd") + "'))";
            DataTable alldt = DbHelperSQL.Query(strsql).Tables[0];
            return alldt;
        }
        #endregion

        #region 获取可预约科室列表
        protected void GetDeptList(string zxrq, DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The link's kscode value is the department id column, not kscode.
                    InfoList += " <li class=\"ui-border-t\" data-href=\"DLYSList.aspx?kscode=" + dt.Rows[i]["id"].ToString() + "&zxrq=" + HttpUtility.UrlEncode(zxrq) + "&wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">" + dt.Rows[i]["ksmc"].ToString() + "";
                }
            }
            else
            {
                // When no department has slots that day, a single item pointing at "#" is shown.
                InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[没有任何记录，请联系医院门诊部]</font></li>";
            }
        }
        #endregion

    }
}

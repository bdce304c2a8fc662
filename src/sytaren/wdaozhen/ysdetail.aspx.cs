/*
 * Loads one doctor's profile by the ysid query value, joining YY_Person to YY_KSGL on the
 * department id. It exposes name, photo, department, title and introduction as public strings for
 * the markup. The work runs only on first load with a non-empty ysid; otherwise every field stays
 * empty.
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
using Senparc.Weixin.MP.AdvancedAPIs;
using LitJson;

namespace SelraDex.Web.sytaren.wdaozhen
{
    public class ysdetail : SelraDex.Web.weixin.WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        public string ysid = "";
        public string ysmc = "";
        public string touxiang = "";
        public string ksmc = "";
        public string yszc = "";
        public string ysjj = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            ysid = MyCommFun.QueryString("ysid");            
            if (!IsPostBack)
            {
                if (!string.IsNullOrEmpty(ysid))
                {
                    // Single quotes in ysid are doubled before it goes into the SQL text.
                    string strsql = "SELECT     P.id, P.wid, P.zjname, P.sex, P.zhicheng, P.sskeshi,K.ksmc, P.touxiang, P.iszhuanjia, P.jianjie, P.jieshao, P.shanchanglingyu, P.isdel, P.remark, P.add_time, P.createid, P.sort_id\r\n" +
                                    "FROM  YY_Person AS P,YY_KSGL AS K WHERE P.sskeshi=K.id AND P.id='" + ysid.Replace("'", "''") + "' ";
                    DataTable dt = DbHelperSQL.Query(strsql).Tables[0];
                    // Only the first matching row is read.
                    if (dt.Rows.Count > 0) {
                        ysmc = dt.Rows[0]["zjname"].ToString();
                        touxiang = dt.Rows[0]["touxiang"].ToString();
                        ksmc = dt.Rows[0]["ksmc"].ToString();
                        // zhicheng "1", "2" and "3" map to three title strings; any other value
                        // leaves yszc empty.
                        if (dt.Rows[0]["zhicheng"].ToString() == "1") 
                        {
                            yszc = "主任医师";
                        }
                        if (dt.Rows[0]["zhicheng"].ToString() == "2")
                        {
                            yszc = "副主任医师";
                        }
                        if (dt.Rows[0]["zhicheng"].ToString() == "3")
                        {
                            yszc = "普通医生";
                        }
                        // The introduction shown comes from jieshao, not from jianjie.
                        ysjj = dt.Rows[0]["jieshao"].ToString();
                    }
                }
            }
        }
    }
}

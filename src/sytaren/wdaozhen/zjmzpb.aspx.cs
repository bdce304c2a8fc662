/*
 * Department list for a WeChat user, each entry linking to kspb.aspx. Page_Load fixes wid at 3,
 * loads the account model, and resolves openid through GetOpenId if it is empty. On first load it
 * stores openid and wid in hidden fields, builds BottomMenu, then calls GetAllDept, which reads
 * those hidden fields for every link.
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
    public class zjmzpb : SelraDex.Web.weixin.WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.HiddenField hidwid;
        protected System.Web.UI.WebControls.HiddenField hidopenid;
        public string openid="";
        public int wid = 0;
        public string cardtype = "";
        public string InfoList="";
        public string BottomMenu = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {            
            OnlyWeiXinLook();
            openid = "OPENID_PLACEHOLDER";
            wid = 3;
            cardtype = MyCommFun.QueryString("cardtype");

            // The model's AppId and AppSecret are only used when openid is empty.
            SelraDex.Model.wx_userweixin model = bll.GetModel(wid);
            if (openid == "" || openid == null)
                openid = MyCommFun.GetOpenId(model.AppId, model.AppSecret);//获取用户
            // An empty openid writes an alert script and ends the response before anything is
            // built.
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
            }
            else
            {
                if (!IsPostBack)
                {
                    hidopenid.Value = openid;
                    hidwid.Value = wid.ToString();
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + openid + "&wid=" + wid + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + openid + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                    // This must follow the hidden-field assignments, because GetAllDept reads
                    // hidwid and hidopenid.
                    GetAllDept(wid.ToString());

                }

            }
        }

        #region 获取所有科室
        protected void GetAllDept(string wid)
        {
            // Selects departments for this wid that are not top level, not deleted and at
            // class_layer '2', ordered by sort_id.
            string strsql = "SELECT id,ksmc FROM   YY_KSGL WHERE wid='" + wid + "' AND parentid!='0' AND isdel='0' and class_layer='2' order by sort_id";
            DataTable dt = DbHelperSQL.Query(strsql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each item carries ksid, ksmc, wid and openid in its data-href and shows ksmc
                    // as its text.
                    InfoList += "<li class=\"ui-border-t\" data-href=\"kspb.aspx?ksid=" + dt.Rows[i]["id"].ToString() + "&ksmc=" + dt.Rows[i]["ksmc"].ToString() + "&wid=" + hidwid.Value.ToString() + "&openid=" + hidopenid.Value.ToString() + "\">" + dt.Rows[i]["ksmc"].ToString() + "</li>";
                }
            }
            else
            {
                // When no department matches, a single item pointing at "#" is shown.
                InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[没有找到任何科室排班，请联系医院管理员]</font></li>";
            }
        }
        #endregion
    }
}

/*
 * WeChat page that lists the health records linked to the visitor's openid. Page_Load resolves the
 * openid the same way as the consultation entry page, but on an exception it redirects to the
 * record-creation URL instead. On the first request it builds the bottom menu HTML, and then
 * GetAllCard builds InfoList from the YY_JKDA rows for that openid. Both BottomMenu and InfoList
 * are HTML strings held in public fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Web.weixin;
using SelraDex.BLL;
using SelraDex.Common;
using LitJson;
using SelraDex.WeiXinComm;
using SelraDex.Model;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.jkda
{
    public class SELJKDA : WeiXinPage
    {
        protected HtmlForm form1;
        public string openid = "";
        public int wid = 0;
        public string cardtype = "";

        public string InfoList = "";
        public string BottomMenu = "";

        BLL.wx_userweixin bll = new BLL.wx_userweixin();
        BLL.YY_UserMain bllYYMain = new BLL.YY_UserMain();

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardtype = MyCommFun.QueryString("cardtype");
            Model.wx_userweixin weixin = bll.GetModel(wid);
            // The try covers only the platform lookup; a failure there, such as a null account,
            // sends the user to the record-creation page.
            if (openid == "" || openid == null)
                try
                {
                    openid = MyCommFun.GetOpenId(weixin.AppId, weixin.AppSecret);
                }
                catch
                {
                    Response.Redirect(GetJKDAUrl());
                }
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
                return;
            }
            // Fields start empty on every request, so BottomMenu holds markup only on the first
            // GET and is empty on postbacks.
            if (!IsPostBack)
            {
                // The openid is URL-encoded, and any apostrophe is turned into %27 because the
                // link sits inside a single-quoted JavaScript string.
                BottomMenu +="<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu +="<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu +="<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                BottomMenu+="<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
            // Runs on every request, including postbacks.
            GetAllCard(openid);
        }
        protected void GetAllCard(string opid)
        {

            // Apostrophes are doubled inside the quoted literal; a null opid is concatenated as an
            // empty value.
            string strsql = @"SELECT     id, openid, strname, strsfzh, strtel0, strtel1, strtel2, strtel3, strtel4, strtel5, createdata, flag
FROM         YY_JKDA where openid='" + (opid == null ? opid : opid.Replace("'", "''")) + "'";
            DataTable dt = DbHelperSQL.Query(strsql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each record links to JKDALIST.aspx by name; the name is URL-encoded in the
                    // link and HTML-encoded in the visible text.
                    InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"JKDALIST.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardname=" + HttpUtility.UrlEncode(dt.Rows[i]["strname"].ToString()) + "&wid=" + wid + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["strname"].ToString()) + "]的健康档案</font></h4></div><div class=\"ui-list-action\"></div></li>";
                }
                // An "add new record" entry always follows the existing records.
                InfoList += "<li class=\"ui-border-t\" data-href=\""+GetJKDAUrl()+"\"><font color=\"#FF4500\">[添加新的健康档案]</font></li>";
            }
            else
            {
                // With no records, a single "create" entry is the whole list.
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetJKDAUrl() + "\"><font color=\"#FF4500\">[没有任何健康档案,点击创建]</font></li>";
            }
        }
    }
}

/*
 * Lists a WeChat user's bound cards, leaving out '住院号' cards, with each card as a link to
 * DLYYJLSELLIST.aspx that carries its YY_UserDetail id. Everything runs on the first load only.
 * After OnlyWeiXinLook it reads wid and openid, falls back to GetOpenId with the account's
 * AppId/AppSecret when openid is absent, and stops with an alert if the result is still empty. A
 * user who passes GetAllUser and GetUser gets rows appended to InfoList by GetAllCard. BottomMenu
 * is built afterwards whenever the page gets that far. On a postback both public strings stay
 * empty.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.Web.weixin;
namespace SelraDex.Web.sytaren.yyxx
{
    public class DLYYJLSEL : WeiXinPage
    {
        protected HtmlForm form1;

        public string openid = "";
        public int wid = 0;

        public string InfoList = "";
        public string BottomMenu = "";


        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                #region 判断微信浏览器

                OnlyWeiXinLook();

                #endregion

                wid = Common.MyCommFun.RequestInt("wid");

                openid = Common.MyCommFun.QueryString("openid");

                SelraDex.Model.wx_userweixin wx = bll.GetModel(wid);
                if (openid == "" || openid == null)
                    openid = wx == null ? "" : Common.MyCommFun.GetOpenId(wx.AppId, wx.AppSecret);
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                    return;
                }

                // If either check fails, InfoList stays empty and no prompt item is added.
                if (GetAllUser(openid))
                {
                    if (GetUser(openid))
                    {
                        GetAllCard(openid);
                    }
                }
                // openid goes through UrlParam because it sits inside single-quoted JavaScript in
                // onclick.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + UrlParam(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        /// <summary>
        /// Null becomes "", the value is URL-encoded, and apostrophes are forced to %27.
        /// </summary>
        private static string UrlParam(string value)
        {
            return HttpUtility.UrlEncode(value ?? "").Replace("'", "%27");
        }

        protected bool GetUser(string opid)
        {
            if (bllYYMain.Exists(opid))
                return true;
            else
                return false;

        }
        /// <summary>
        /// Returns true when a followed (isguanzhu='1') YY_UserMain row exists for the openid;
        /// single quotes are doubled to keep the value inside the SQL literal.
        /// </summary>
        protected bool GetAllUser(string opid)
        {
            string strSql = @"SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu
FROM         YY_UserMain where isguanzhu='1'  and openid='" + (opid ?? "").Replace("'", "''") + "'";
            DataTable dt1 = DbHelperSQL.Query(strSql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected void GetAllCard(string opid)
        {

            // There is no ORDER BY, so the cards appear in whatever order the database returns
            // them.
            string strSql = @"SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz
FROM         YY_UserDetail AS UD,YY_UserMain AS UM
WHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + (opid ?? "").Replace("'", "''") + "' and UD.cardtype!='住院号'";

            DataTable dt1 = DbHelperSQL.Query(strSql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    // Card type, number and name are HTML-encoded before going into the markup;
                    // the link carries the detail row id, the encoded openid and wid.
                    InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"DLYYJLSELLIST.aspx?id=" + dt1.Rows[i]["id"].ToString() + "&openid=" + UrlParam(opid) + "&wid=" + wid + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt1.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt1.Rows[i]["cardno"].ToString())
                          + "</h4></div><div class=\"ui-list-action\">" + HttpUtility.HtmlEncode(dt1.Rows[i]["cardname"].ToString()) + "</div></li>";
                }

            }
            else
            {
                // With no cards, the prompt item's data-href is "#".
                InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[请先到个人中心添加卡片信息]</font></li>";
            }
        }
    }
}

/*
 * Builds, for a WeChat user, an HTML list of their visit cards linking on to GHQR.aspx, plus a
 * fixed bottom menu, in the public InfoList and BottomMenu fields. On first request only,
 * Page_Load calls OnlyWeiXinLook and reads wid, openid, kscode and ksname from the query string.
 * When openid is missing, it asks GetOpenId for one using the AppId and AppSecret of the
 * wx_userweixin record for wid. Users failing either GetAllUser or GetUser are redirected to
 * Register.aspx; the others get their cards from GetAllCard. Each card link carries kscode and
 * ksname forward.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.ghxx
{
    public partial class CardsSel : SelraDex.Web.weixin.WeiXinPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        public string openid = "";
        public string kscode = "";
        public string ksname = "";
        public int wid = 0;

        public string InfoList = "";
        public string BottomMenu = "";
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");
                kscode = MyCommFun.QueryString("kscode");
                ksname = MyCommFun.QueryString("ksname");

                SelraDex.Model.wx_userweixin Weixinmodel = bll.GetModel(wid);
                if ((openid == "" || openid == null) && Weixinmodel != null)
                    openid = MyCommFun.GetOpenId(Weixinmodel.AppId, Weixinmodel.AppSecret);

                // With no openid, an alert script is written and Response.End stops the page.
                if (openid == "" )
                {
                        Response.Write("<script>alert('参数错误');</script>");
                        Response.End();
                        return;
                }
                else
                {
                    if (GetAllUser(openid))
                    {
                        if (GetUser(openid))
                        {
                            GetAllCard(openid);
                        } 
                        else
                        {
                            // Response.Redirect with one argument ends the response, so BottomMenu
                            // is not built for redirected users.
                            Response.Redirect("../grzx/Register.aspx?openid=" + UrlParam(openid) + "&wid=" + wid);
                        }        
                    }
                    else 
                    {
                        Response.Redirect("../grzx/Register.aspx?openid=" + UrlParam(openid) + "&wid=" + wid);
                    }

                    // openid is URL-encoded and then JavaScript-string-encoded because it sits
                    // inside a quoted string in an onclick attribute.
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(UrlParam(openid)) + "&wid=" + wid + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "\">手机预约</a></li>";
                    // This link always uses wid 86 rather than the request's wid.
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=86'\">微官网</span></li>";

                    
                }

                
            }
        }
        protected bool GetUser(string opid)
        {
            return bllYYMain.Exists(opid);
        }

        /// <summary>
        /// Null becomes an empty string, so UrlEncode always receives a string.
        /// </summary>
        private static string UrlParam(string value)
        {
            return HttpUtility.UrlEncode(value ?? "");
        }


        /// <summary>
        /// True when YY_UserMain has a row for this openid with isguanzhu='1'. GetUser calls Exists
        /// without that filter, so both checks must pass to reach the card list.
        /// </summary>
        protected bool GetAllUser(string opid)
        {
            string sql = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\nFROM         YY_UserMain where isguanzhu='1'  and openid=@openid";

            // The openid goes in as a SqlParameter, never spliced into the SQL text.
            DataTable dt = DbHelperSQL.Query(sql, new SqlParameter("@openid", opid ?? "")).Tables[0];

            if (dt.Rows.Count > 0)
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
            // Joins each YY_UserDetail card to its owner through mainid. It keeps only rows with
            // isdel='0' and drops cards whose cardtype is '住院号'.
            string sql = "SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz\r\nFROM         YY_UserDetail AS UD,YY_UserMain AS UM\r\nWHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid=@openid and UD.cardtype!='住院号'";

            DataTable dt = DbHelperSQL.Query(sql, new SqlParameter("@openid", opid ?? "")).Tables[0];

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    
                        // Values in the link are URL-encoded and displayed values HTML-encoded.
                        // For example, a row with id 5 yields data-href "GHQR.aspx?id=5&openid=…",
                        // showing the cardtype in brackets, then cardno, then cardname.
                        InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"GHQR.aspx?id=" + UrlParam(dt.Rows[i]["id"].ToString()) + "&openid=" + UrlParam(opid) + "&wid=" + wid + "&kscode=" + UrlParam(kscode) + "&ksname=" + UrlParam(ksname) + "&cardno=" + UrlParam(dt.Rows[i]["cardno"].ToString()) + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + "</h4></div><div class=\"ui-list-action\">" + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + "</div></li>";
                }
                    // The add-card entry follows the cards here and is also the only entry when
                    // there are none, so the list is never empty.
                    InfoList += "<li class=\"ui-border-t\" data-href=\""+ GetBindCardsUrl() +"\"><font color=\"#63B8FF\">[添加新的就诊卡]</font></li>";
                
                
            }
            else
            {
                InfoList += "<li class=\"ui-border-t\" data-href=\""+ GetBindCardsUrl() +"\"><font color=\"#63B8FF\">[添加新的就诊卡]</font></li>";
            }
        }

    }
}

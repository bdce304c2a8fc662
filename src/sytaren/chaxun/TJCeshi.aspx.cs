/*
 * Lists the WeChat user's bound cards, and each card links to a query page chosen by cardtype.
 * Page_Load takes openid from the query string. When it is missing, Page_Load asks GetOpenId for
 * it using the AppId and AppSecret of the account found for wid, and it stops the response if
 * openid is still empty. The user must pass both GetAllUser and GetUser before GetAllCard runs.
 * Otherwise a single item linking to the card-binding page is shown. GetAllCard filters the user's
 * non-deleted cards by a group of cardtype values and appends one list item per card to InfoList.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Web.weixin;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.chaxun
{
    public class TJCeshi : WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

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
            wid = Common.MyCommFun.RequestInt("wid");
            openid = Common.MyCommFun.QueryString("openid");
            cardtype = Common.MyCommFun.QueryString("cardtype");
            Model.wx_userweixin model = bll.GetModel(wid);
            // Both null and empty count as missing. If no account model is found for wid, openid
            // stays empty, and the check below ends the page.
            if (openid == "" || openid == null)
            {
                openid = model == null ? "" : Common.MyCommFun.GetOpenId(model.AppId, model.AppSecret);
            }
            // Response.End stops the output, and the return keeps the rest of Page_Load from
            // running.
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
                return;
            }
            if (!IsPostBack)
            {
                // The Replace turns any apostrophe left after URL encoding into %27, so the value
                // cannot end the single-quoted JavaScript string in onclick.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
            // Whatever cardtype came in the query string is replaced here. With "2", GetAllCard
            // excludes 住院号 cards, and every card falls into the final else branch that links to
            // the fixed PDF.
            cardtype = "2";
            // GetAllUser is checked first and GetUser second. Either one failing leads to the same
            // binding prompt.
            if (GetAllUser(openid))
            {
                if (GetUser(openid))
                {
                    GetAllCard(openid);
                }
                else
                {
                    InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
                }
            }
            else
            {
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }
        }
        #region 判断是否已填写预约挂号的身份信息
        /// <summary>
        /// Returns the result of bllYYMain.Exists for the openid unchanged.
        /// </summary>
        protected bool GetUser(string opid)
        {
            if (!bllYYMain.Exists(opid))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Returns true when at least one YY_UserMain row has this openid and isguanzhu equal to
        /// '1'. A null opid becomes an empty string, and single quotes are doubled before the value
        /// is placed in the SQL.
        /// </summary>
        protected bool GetAllUser(string opid)
        {
            string strWhere = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\nFROM         YY_UserMain where isguanzhu='1'  and openid='" + (opid ?? "").Replace("'", "''") + "'";
            DataTable dt = DbHelperSQL.Query(strWhere).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        #region 向页面输出卡片信息
        protected void GetAllCard(string opid)
        {
            //默认门诊
            string strWhere = "SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz\r\nFROM         YY_UserDetail AS UD,YY_UserMain AS UM\r\nWHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + (opid ?? "").Replace("'", "''") + "'";
            // The query always joins each detail row to its main row and keeps only rows with
            // isdel='0'. For cardtype 1, 2, 3 and 10, cards of type 住院号 are excluded. For 4, 5, 6
            // and 9, only those cards are kept. Any other value, such as 7, 8 or empty, adds no
            // filter.
            if (cardtype == "1" || cardtype == "2" || cardtype == "3" || cardtype == "10")
            {
                strWhere += "  and UD.cardtype!='住院号'";
            }
            else if (cardtype == "4" || cardtype == "5" || cardtype == "6" || cardtype == "9")
            {
                strWhere += "  and UD.cardtype='住院号'";
            }
            DataTable dt = DbHelperSQL.Query(strWhere).Tables[0];
            // When the user has no matching cards, one item with the binding-page link is shown
            // instead.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)  
                {
                    // Each cardtype from 5 to 10 picks its own target page. In every branch,
                    // cardno is URL-encoded in the link, and the card type, number, holder name
                    // and sex are HTML-encoded in the visible text.
                    if (cardtype == "5")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"ZYYJJList.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString());
                    }
                    else if (cardtype == "6")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"SearchDataS.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString());
                    }
                    else if (cardtype == "7")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"JJList.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString());
                    }
                    else if (cardtype == "8")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"JYList.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString());
                    }
                    else if (cardtype == "9")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"ZYBLFY.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString());
                    }
                    else if (cardtype == "10")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"MZHZXX.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString());
                    }
                    else
                    {
                        // Reached for cardtype 1 to 4 and for any value without a branch. Every
                        // card here links to the same fixed PDF address.
                        InfoList += " <li class=\"ui-border-t\" data-href=\"http://203.0.113.10:88/Content/PDFFiles/_sample.pdf\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString());
                    }
                }
            }
            else
            {
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }
        }
        #endregion
    }
}

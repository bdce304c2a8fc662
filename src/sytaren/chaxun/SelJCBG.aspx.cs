/*
 * Lists the WeChat user's bound cards as tappable links for the page markup. Page_Load reads wid,
 * openid and cardtype, loads the wx_userweixin account for wid, and if openid is absent asks
 * MyCommFun.GetOpenId for one using that account's AppId and AppSecret. If that throws, the user
 * is redirected to WeChat OAuth authorization. With an openid, the first load fills BottomMenu.
 * Then two existence checks, GetAllUser and GetUser, decide whether GetAllCard appends one list
 * item per card to InfoList. If either check fails, InfoList holds a single prompt linking to
 * GetBindCardsUrl.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class SelJCBG : weixin.WeiXinPage
    {
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.YY_UserMain bllYYMain = new YY_UserMain();

        public string openid = "";
        public int wid = 0;
        public string cardtype = "";
        public string InfoList = "";
        public string BottomMenu = "";
        /// <summary>
        /// 功能：检验数据查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardtype = MyCommFun.QueryString("cardtype");

            // The account is loaded even when openid is already known, but it is only read inside
            // the try below.
            SelraDex.Model.wx_userweixin ss = bll.GetModel(wid);

            // Any exception from reading ss or from GetOpenId falls into the catch.
            // Response.Redirect then ends the request, so the checks below never run for that
            // request.
            if (openid == ""||openid==null )
            {
                try
                {
                    openid = MyCommFun.GetOpenId(ss.AppId, ss.AppSecret);
                }
                catch { Response.Redirect("https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_APP_ID&redirect_uri=http://wx.hospital.example/sytaren/chaxun/SelJCBG.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect"); }
            }

            // GetOpenId returning an empty string stops the page here: Response.End ends the
            // request after the alert script is written.
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
            }
            else
            {
                // Page fields are recreated on each request, so on a postback BottomMenu stays
                // empty.
                if (!IsPostBack)
                {
                    this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                    this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                    this.BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
                // The cardtype read from the query string is replaced here. With "7", GetAllCard
                // adds no cardtype filter, because 7 is in neither filter list. Every row then
                // takes the JJList.aspx branch.
                cardtype = "7";
                // Both checks must pass before cards are listed. GetAllUser requires a YY_UserMain
                // row with isguanzhu='1', and GetUser defers to bllYYMain.Exists. Either failing
                // gives the same bind-card prompt.
                if (GetAllUser(openid))
                {
                    if (GetUser(openid))
                    {
                        GetAllCard(openid);
                    }
                    else
                    {
                        InfoList = InfoList + "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";

                    }
                }
                else
                {
                    InfoList = InfoList + "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
                }
            }

        }
        /// <summary>
        /// 验证绑定信息
        /// </summary>
        /// <param name="opid"></param>
        /// <returns></returns>
        protected bool GetUser(string opid)
        {
            // Returns whatever bllYYMain.Exists reports for this openid; the criteria it applies
            // live in that business class.
            return bllYYMain.Exists(opid);
        }
        protected bool GetAllUser(string opid)
        {
            // Only the row count is used; the selected columns are ignored. One or more matching
            // rows returns true.
            string u_str = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\nFROM         YY_UserMain where isguanzhu='1'  and openid='" + SqlText(opid) + "'";
            DataTable dt_u = DbHelperSQL.Query(u_str).Tables[0];
            if (dt_u.Rows.Count > 0)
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
            // Joins each detail row to its main row through mainid and keeps only rows with
            // isdel='0'. sex comes from the main row, not the card.
            string u_strDetail = "SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz\r\nFROM         YY_UserDetail AS UD,YY_UserMain AS UM\r\nWHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + SqlText(opid) + "'";
            //门诊
            if (cardtype == "1" || cardtype == "2" || cardtype == "3" || cardtype == "10")
            {
                u_strDetail = u_strDetail + "  and UD.cardtype!='住院号'";
                                           
            }
            else if (cardtype == "4" || cardtype == "5" || cardtype == "6" || cardtype == "9")
            {
                u_strDetail = u_strDetail + "  and UD.cardtype='住院号'";
            }
            DataTable dt = DbHelperSQL.Query(u_strDetail).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // cardtype picks each item's target page. 5 goes to ZYYJJList, 6 to
                    // SearchDataS, 7 to JJList, 8 to JYList, 9 to ZYBLFY and 10 to MZHZXX;
                    // anything else goes to SearchData.
                    if (cardtype == "5")
                    {
                        // Query-string parts are URL-encoded and displayed text is HTML-encoded.
                        // wid is an int and needs neither.
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"ZYYJJList.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else if (cardtype == "6")
                    {
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"SearchDataS.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else if (cardtype == "7")
                    {

                        // This branch uses a two-part list layout, with the card type and number
                        // as the heading and the card name as the action text. Unlike the other
                        // branches it omits sex.
                        InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"JJList.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + "</h4></div><div class=\"ui-list-action\">" + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + "</div></li>";

                    }
                    else if (cardtype == "8")
                    {
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"JYList.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else if (cardtype == "9")
                    {
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"ZYBLFY.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else if (cardtype == "10")
                    {
                        
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"MZHZXX.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else
                    {
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"SearchData.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }

                }
                // When at least one card is listed, a final entry links to binding another card.
                InfoList = InfoList + "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[到个人中心绑定新的卡片信息]</font></li>";
            }
            else
            {
                // No undeleted cards matched, so the same privacy prompt as in Page_Load is shown.
                InfoList = InfoList + "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }

        }

        /// <summary>
        /// Doubles each single quote so the openid stays inside its quoted literal; null stays
        /// null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}

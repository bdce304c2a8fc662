/*
 * Lists the WeChat user's bound cards as links into a query page, or a prompt to bind cards,
 * through the InfoList string, together with a BottomMenu of fixed links. Page_Load takes the
 * openid from the query string or else from GetOpenId with the account's AppId and AppSecret. It
 * then requires the user to be followed (GetAllUser) and accepted by bllYYMain (GetUser) before
 * GetAllCard runs. GetAllCard picks the card filter and the link target from cardtype, which
 * Page_Load sets to "2" before calling it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.DBUtility;

using System.Data;
using Senparc.Weixin.MP;
using SelraDex.Common;

using SelraDex.Web.weixin;
using SelraDex.Model;
using SelraDex.BLL;

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class SelMZKF : WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string cardtype = "";
        public string InfoList = "";
        public string BottomMenu = "";

        /// <summary>
        /// Supplies the account model whose AppId and AppSecret Page_Load uses to obtain an openid.
        /// </summary>
        private SelraDex.BLL.wx_userweixin bll = new BLL.wx_userweixin();
        private SelraDex.BLL.YY_UserMain bllYYMain = new BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = SelraDex.Common.MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardtype = MyCommFun.QueryString("cardtype");



            // ut is fetched outside the try but its members are read inside it, so a null model
            // also ends in the catch and its redirect.
            Model.wx_userweixin ut = bll.GetModel(wid);
            if (openid == "" || openid == null)
            {
                try
                {
                    openid = MyCommFun.GetOpenId(ut.AppId, ut.AppSecret);
                }
                catch
                {
                    // An exception while getting the openid sends the browser to the WeChat OAuth
                    // authorize page with snsapi_base scope, whose redirect target is this page
                    // with wid 3.
                    Response.Redirect("https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_APPID&redirect_uri=http://hospital.example/sytaren/chaxun/SelMZKF.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect");

                }
            }
            // Only an empty string is rejected here; the user gets an alert and the response ends.
            if (openid == "")
            {
                  Response.Write("<script>alert('参数错误');</script>");
                  Response.End();
            }
            else
            {
                if (!IsPostBack)
                {
                    // The openid is URL-encoded, then escaped as a JavaScript string, then as an
                    // HTML attribute, matching the three layers it sits in inside onclick.
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(openid))) + "&wid=" + wid + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
                // Overrides the query-string cardtype, so the GetAllCard call below filters out
                // 住院号 cards and every entry takes its final branch to MZJFJL.aspx.
                cardtype = "2";
                // Cards are listed only for a followed user that bllYYMain.Exists also accepts;
                // either check failing shows the single bind-cards prompt.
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
        }


        protected bool GetUser(string opid)
        {
            return (bllYYMain.Exists(opid));
        }

        protected bool GetAllUser(string opid)
        {
            // Returns true when at least one YY_UserMain row has this openid and isguanzhu '1';
            // the selected columns are never read.
            string strSql = @"SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu
FROM         YY_UserMain where isguanzhu='1'  and openid='" + (opid ?? "").Replace("'", "''") + "'";
            DataTable dt = DbHelperSQL.Query(strSql).Tables[0];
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
 
            // Only non-deleted detail rows (isdel '0') linked to this openid's main row are
            // listed.
            string strWhere = @"SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz
FROM         YY_UserDetail AS UD,YY_UserMain AS UM
WHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + (opid ?? "").Replace("'", "''") + "'";
            // Types 1, 2, 3 and 10 exclude 住院号 cards; 4, 5, 6 and 9 keep only them; any other
            // value, such as 7 or 8, applies no type filter.
            if (cardtype == "1" || cardtype == "2" || cardtype == "3" || cardtype=="10")
            {
                strWhere += "  and UD.cardtype!='住院号'";
            }
            else
            {
                if (cardtype == "4" || cardtype == "5" || cardtype == "6" || cardtype == "9")
                {
                    strWhere += "  and UD.cardtype='住院号'";
                }
            }
            strWhere += "  order by UD.cardno desc";
            DataTable dtBL = DbHelperSQL.Query(strWhere).Tables[0];
            if (dtBL.Rows.Count > 0)
            {
                for (int i = 0; i < dtBL.Rows.Count; i++)
                {
                    // cardtype picks the page each item opens: 5 ZYYJJList, 6 SearchDataS, 7
                    // JJList, 8 JYList, 9 ZYBLFY, 10 MZHZXX, anything else MZJFJL. Each link
                    // passes openid, the URL-encoded card number, wid and cardtype, and the shown
                    // card fields are HTML-encoded.
                    if (cardtype == "5")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"ZYYJJList.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dtBL.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else
                    {
                        if (cardtype == "6")
                        {
                            InfoList += " <li class=\"ui-border-t\" data-href=\"SearchDataS.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dtBL.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["sex"].ToString()) + "</li>";
                        }
                        else
                        {
                            if (cardtype == "7")
                            {
                                InfoList += " <li class=\"ui-border-t\" data-href=\"JJList.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dtBL.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["sex"].ToString()) + "</li>";

                            }
                            else
                            {
                                if (cardtype == "8")
                                {
                                    InfoList += " <li class=\"ui-border-t\" data-href=\"JYList.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dtBL.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["sex"].ToString()) + "</li>";
                                }
                                else
                                {
                                    if (cardtype == "9")
                                    {
                                        InfoList += " <li class=\"ui-border-t\" data-href=\"ZYBLFY.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dtBL.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["sex"].ToString()) + "</li>";
                                    }
                                    else 
                                    {
                                        if (cardtype == "10")
                                        {
                                            InfoList += " <li class=\"ui-border-t\" data-href=\"MZHZXX.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dtBL.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dtBL.Rows[i]["sex"].ToString()) + "</li>";
                                        }
                                        else
                                        {
                                            // The default item passes a date range instead of
                                            // cardtype: StartDate is today minus three calendar
                                            // months with the time of day dropped, endData is
                                            // today, both as yyyyMMdd. It shows type and number as
                                            // a heading and the name beside them, without sex.
                                            InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"MZJFJL.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dtBL.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&StartDate=" + Convert.ToDateTime(DateTime.Now.AddMonths(-3).ToShortDateString()).ToString("yyyyMMdd") + "&endData=" + Convert.ToDateTime(DateTime.Now).ToString("yyyyMMdd") + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardno"].ToString()) + "</h4></div><div class=\"ui-list-action\">" + HttpUtility.HtmlEncode(dtBL.Rows[i]["cardname"].ToString()) + "</div></li>";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The three-month notice is appended once after the items whenever at least one
                // card is found, whatever the cardtype.
                InfoList += " <li class=\"ui-border-t\" data-href=\"#\"><font color=\"#FF0000\">仅显示最近三个月的扣费记录!</font></li>";
            }
            else
            {
                // No matching card falls back to the same bind-cards prompt shown to an unknown
                // user.
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";

            }
        }
    }
}

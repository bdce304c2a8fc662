/*
 * Lists the cards a WeChat user has bound, each linked to the query page that matches the cardtype
 * parameter. Every load resolves openid from the query string or through the wid's AppId and
 * AppSecret, and ends with an alert if it finds none. The first load also builds the four
 * BottomMenu links. Cards are listed only when GetAllUser finds a YY_UserMain row for the openid
 * with isguanzhu='1' and GetUser also reports the openid as existing. If either check fails, or no
 * card matches the filter, InfoList holds one item pointing to GetBindCardsUrl().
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
using SelraDex.DBUtility;
using SelraDex.Web.weixin;

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class CardSel : WeiXinPage
    {
        #region 参数
        public string openid = "";
        public int wid=0;
        /// <summary>
        /// Chooses both the SQL filter on UD.cardtype and the page each card links to.
        /// </summary>
        public string cardtype = "";
        /// <summary>
        /// HTML list items built up during Page_Load and GetAllCard.
        /// </summary>
        public string InfoList = "";
        /// <summary>
        /// Filled only on first load, so it is empty on postbacks.
        /// </summary>
        public string BottomMenu = "";
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardtype = MyCommFun.QueryString("cardtype");
            
            SelraDex.Model.wx_userweixin wei = bll.GetModel(wid);
            // Unlike the card pages, openid is resolved on every request, postbacks included.
            if (openid == "" || openid == null)
                openid = wei == null ? "" : MyCommFun.GetOpenId(wei.AppId, wei.AppSecret);
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
                return;
            }
            if (!IsPostBack)
            {
                // openid is URL-encoded in these menu links, but it is inserted as is in the card
                // links built later.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";


            }

            // Both checks must pass. If either fails, the same bind-card prompt is shown as the
            // only list item.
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
        protected bool GetUser(string opid)
        {
            // True or false exactly as bllYYMain.Exists reports for this openid.
            return bllYYMain.Exists(opid);
           
        }
        protected bool GetAllUser(string opid)
        {
            
            // True when at least one row has this openid and isguanzhu='1'; any number of matching
            // rows gives true.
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
            // Joins each UserDetail row to its main row through mainid and keeps only rows with
            // isdel='0'.
            string strSql = @"SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz
FROM         YY_UserDetail AS UD,YY_UserMain AS UM
WHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + (opid ?? "").Replace("'", "''") + "'";
            // cardtype 1, 2, 3 or 10 excludes 住院号 cards, and 4, 5, 6 or 9 keeps only 住院号 cards.
            // Any other value, 7 and 8 included, applies no card type filter.
            if (cardtype == "1" || cardtype == "2" || cardtype == "3"|| cardtype == "10")
            {
                strSql += "  and UD.cardtype!='住院号'";
            }
            else
            {
                if (cardtype == "4" || cardtype == "5" || cardtype == "6" || cardtype == "9")
                {
                    strSql += "  and UD.cardtype='住院号'";
                }
            }
            DataTable dt = DbHelperSQL.Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Target pages: 5 goes to ZYYJJList, 6 to SearchDataS, 7 to JJList, 8 to
                    // JYList, 9 to ZYBLFY and 10 to MZHZXX. Every other value, 4 included, goes to
                    // SearchData. For example, cardtype=4 lists only 住院号 cards, each linked to
                    // SearchData.aspx.
                    if (cardtype == "5")
                    {
                        // The card number is URL-encoded inside the link and HTML-encoded in the
                        // visible text, together with the card type, name and sex.
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"ZYYJJList.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else if (cardtype == "6")
                    {
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"SearchDataS.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else if (cardtype == "7")
                    {
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"JJList.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else if (cardtype == "8")
                    {
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"JYList.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else if (cardtype == "9")
                    {
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"ZYBLFY.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else if (cardtype == "10")
                    {
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"MZHZXX.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    else
                    {
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"SearchData.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                }
            }
            else
            {
                // Shown when the user is registered but no card passes the cardtype filter.
                InfoList = InfoList + "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }
        }
    }
}

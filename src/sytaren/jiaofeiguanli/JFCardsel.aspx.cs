/*
 * Shows the current WeChat user's bound cards as a tappable list, filtered by the cardtype query
 * value. Each item links to a follow-up page for that type, carrying the card number and name. On
 * the first load, a missing openid is taken from MyCommFun.GetOpenId with the account's AppId and
 * AppSecret, and the page aborts with an alert if it is still empty. The title and footer menu are
 * also set only on that first load. On every request the list is rebuilt: GetAllCard runs only
 * when a YY_UserMain row flagged isguanzhu='1' exists for the openid and bllYYMain.Exists(openid)
 * is true. Otherwise a single prompt item links to GetBindCardsUrl().
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.DBUtility;
using SelraDex.Web.weixin;

namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    public partial class JFCardsel : WeiXinPage
    {
        /// <summary>
        /// These come from the query string, and Page_Load may replace openid. InfoList, InfoTilte
        /// and BottomMenu hold text that the markup outputs.
        /// </summary>
        public string openid = "";
        public int wid = 0;
        public string cardtype = "";
        public string InfoList = "";
        public string InfoTilte="";
        public string BottomMenu = "";
        /// <summary>
        /// bll looks up the account for wid to supply the AppId and AppSecret.
        /// </summary>
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();//微信公众号
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardtype = MyCommFun.QueryString("cardtype");
            if (!IsPostBack)
            {
                // _user is null when no account exists for wid. In that case openid falls back to
                // empty and the page aborts below.
                SelraDex.Model.wx_userweixin _user = bll.GetModel(wid);
                if ((openid == "") || (openid == null))
                {
                    openid = _user == null ? "" : MyCommFun.GetOpenId(_user.AppId, _user.AppSecret);
                }
                // An empty openid ends the response after an alert, so no list is built.
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                    return;
                }
                // Types 1 and 2 ask the user to pick a visiting card; every other value, including
                // empty, asks for an inpatient number.
                if (cardtype == "1" || cardtype == "2")
                {
                    InfoTilte = "选择就诊卡";
                }
                else
                {
                    InfoTilte = "选择住院号";
                }
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + UrlArg(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlArg(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }

            // This also runs on postbacks. There openid comes only from the query string, because
            // the GetOpenId fallback above runs only on the first load.
            if(GetAllUser(openid))
            {
                if (GetUser(openid) == false)
                {
                    InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
                }
                else
                {
                    GetAllCard(openid);
                }
            }
            else
            {
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }
        }
        protected bool GetUser(string opid)
        {
            return bllYYMain.Exists(opid);
        }
        private static string UrlArg(string value)
        {
            return HttpUtility.UrlEncode(value ?? "").Replace("'", "%27");
        }
        /// <summary>
        /// Returns true when at least one YY_UserMain row has isguanzhu='1' and this openid. A null
        /// openid is searched as empty, and single quotes are doubled.
        /// </summary>
        protected bool GetAllUser(string opid)
        {
            string sql = @"SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu
FROM         YY_UserMain where isguanzhu='1'  and openid='" + (opid ?? "").Replace("'", "''") + "'";
            DataTable _dt = DbHelperSQL.Query(sql).Tables[0];
            if (_dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        protected void GetAllCard(string opid)
        {
            // Selects undeleted (isdel='0') detail rows joined to the main row for the openid,
            // with sex taken from the main row.
            string sql = @"SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz
FROM         YY_UserDetail AS UD,YY_UserMain AS UM
WHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + (opid ?? "").Replace("'", "''") + "' ";

            // Types 1 and 2 exclude cards whose cardtype is 住院号 (inpatient number), while 4, 5, 6
            // and 9 keep only those, newest id first. Any other value adds neither a filter nor an
            // ordering.
            if (cardtype == "1" || cardtype == "2")
            {
                sql += "  and UD.cardtype!='住院号'  order by id desc";
            }
            else if (cardtype == "4" || cardtype == "5" || cardtype == "6" || cardtype == "9")
            {
                sql += "  and UD.cardtype='住院号'  order by id desc";
            }
            DataTable _dt = DbHelperSQL.Query(sql).Tables[0];
            if (_dt.Rows.Count > 0)
            {
                // Only cardtype 1, 2 and 4 produce an item per row. For 5, 6 and 9 rows are
                // fetched but none are listed, though the reminder below is still added. Displayed
                // values are HTML-encoded.
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    if (cardtype == "1")
                    {
                        // Type 1 links to JZKCZ.aspx and passes every value through UrlArg.
                        InfoList += " <li class=\"ui-border-t\" data-href=\"JZKCZ.aspx?openid=" + UrlArg(openid) + "&cardno=" + UrlArg(_dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + UrlArg(cardtype) + "&cardname=" + UrlArg(_dt.Rows[i]["cardname"].ToString()) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(_dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(_dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(_dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(_dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    if (cardtype == "2")
                    {
                        // Type 2 links to jfrecord.aspx and type 4 to zyhcz.aspx, both under
                        // chengshifuwu two levels up.
                        InfoList += " <li class=\"ui-border-t\" data-href=\"../../chengshifuwu/jfrecord.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(_dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "&cardname=" + HttpUtility.UrlEncode(_dt.Rows[i]["cardname"].ToString()) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(_dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(_dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(_dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(_dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    if (cardtype == "4")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"../../chengshifuwu/zyhcz.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(_dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "&cardname=" + HttpUtility.UrlEncode(_dt.Rows[i]["cardname"].ToString()) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(_dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(_dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(_dt.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(_dt.Rows[i]["sex"].ToString()) + "</li>";
                    }
                }
                // The closing reminder asks for the correct visiting card for types 1 and 2, and
                // for the correct inpatient number otherwise.
                if (cardtype == "1" || cardtype == "2")
                {
                    InfoList += " <li class=\"ui-border-t\" data-href=\"#\"><font color=\"#FF0000\">[温馨提醒]请您选择正确的就诊卡!</font></li>";
                }
                else
                {
                    InfoList += " <li class=\"ui-border-t\" data-href=\"#\"><font color=\"#FF0000\">[温馨提醒]请您选择正确的住院号!</font></li>";
                }

            }
            else
            {
                // When no card matches, the same bind prompt used in Page_Load is shown.
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }
        }
    }
}

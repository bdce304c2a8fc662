/*
 * Mobile page that builds a user's bound cards as HTML list items held in public strings for the
 * page markup. Page_Load takes the openid from the query string or, on first load, resolves it
 * through the account loaded by wid, and builds the bottom menu. On every request it then checks
 * the user's YY_UserMain records: a followed record (GetAllUser) plus an existing record (GetUser)
 * leads to GetAllCard, and anything else gives a bind-card prompt. Page_Load sets cardtype to "1"
 * just before that check, so on this path the non-住院号 query and JZKCZ.aspx links are used.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.Templates;

namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    public class SelJZK : SelraDex.Web.weixin.WeiXinPage
    {
        protected HtmlForm form1;

        public string openid = "";
        public int wid = 0;
        /// <summary>
        /// Defaults to "1", and the title choice on first load sees this default.
        /// </summary>
        public string cardtype = "1";
        public string InfoList = "";
        public string InfoTilte = "";
        public string BottomMenu = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            if (!IsPostBack)
            {
                SelraDex.Model.wx_userweixin jdzd = bll.GetModel(wid);

                // An empty or null openid triggers a lookup with the account's AppId and
                // AppSecret. If that throws, the visitor is redirected to WeChat's OAuth authorize
                // page with snsapi_base scope, which returns to this page.
                if (openid == "" || openid == null)
                {
                    try
                    {
                        openid = MyCommFun.GetOpenId(jdzd.AppId, jdzd.AppSecret);
                    }
                    catch
                    {
                        Response.Redirect("https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_WECHAT_APPID&redirect_uri=http://wx.clinic.example/sytaren/jiaofeiguanli/SelJZK.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect");
                    }
                }
                // An openid that is still empty after the lookup stops the response with an alert.
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                    return;
                }

                // Card types "1" and "2" get the 就诊卡 title, and any other value gets the 住院号
                // title.
                if (cardtype == "1" || cardtype == "2")
                {
                    InfoTilte = "选择就诊卡";
                }
                else
                {
                    InfoTilte = "选择住院号";
                }

                // openid is URL-encoded into the menu links, while wid is an int and needs no
                // encoding.
                this.BottomMenu = BottomMenu + "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                this.BottomMenu = BottomMenu + "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                this.BottomMenu = BottomMenu + "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                this.BottomMenu = BottomMenu + "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
            // This runs on postbacks too; there openid comes only from the query string, because
            // the lookup above is limited to first load.
            cardtype = "1";
            // GetAllUser needs a record with isguanzhu='1', and GetUser then checks only that a
            // record exists for the openid.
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
        #region 获取信息
        protected bool GetUser(string opid)
        {
            return bllYYMain.Exists(opid);
        }
        protected bool GetAllUser(string opid)
        {
            string strselYYMain = @"SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu
FROM         YY_UserMain where isguanzhu='1'  and openid=@openid";

            // A null openid is sent as an empty string, which matches no row.
            DataTable dtyymain = DbHelperSQL.Query(strselYYMain, new SqlParameter("@openid", opid ?? "")).Tables[0];
            if (dtyymain.Rows.Count > 0)
            {
                return true;
            }
            else { return false; }
        }
        protected void GetAllCard(string opid)
        {
            string strsqlzhengjian = @"SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz
FROM         YY_UserDetail AS UD,YY_UserMain AS UM
WHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid=@openid ";
            // Types "1" and "2" exclude 住院号 rows, and "4", "5", "6" and "9" keep only those rows.
            // Any other value adds neither a filter nor an order clause.
            if (cardtype == "1" || cardtype == "2")
            {
                strsqlzhengjian += "  and UD.cardtype!='住院号'  order by id desc";
            }
            else if (cardtype == "4" || cardtype == "5" || cardtype == "6" || cardtype == "9")
            {
                strsqlzhengjian += "  and UD.cardtype='住院号'  order by id desc";
            }
            DataTable dtUser = DbHelperSQL.Query(strsqlzhengjian, new SqlParameter("@openid", opid ?? "")).Tables[0];
            if (dtUser.Rows.Count > 0)
            {
                // Each row becomes one list item only for types "1", "2" and "4". For "5", "6" and
                // "9" the rows add nothing, but the reminder below is still appended.
                for (int i = 0; i < dtUser.Rows.Count; i++)
                {
                    if (cardtype == "1")//挂号
                    {
                        // Card number and name are URL-encoded inside the link and HTML-encoded in
                        // the visible text.
                        InfoList += " <li class=\"ui-border-t\" data-href=\"JZKCZ.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dtUser.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "&cardname=" + HttpUtility.UrlEncode(dtUser.Rows[i]["cardname"].ToString()) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dtUser.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dtUser.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dtUser.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dtUser.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    if (cardtype == "2")//交费
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"../../chengshifuwu/jfrecord.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dtUser.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "&cardname=" + HttpUtility.UrlEncode(dtUser.Rows[i]["cardname"].ToString()) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dtUser.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dtUser.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dtUser.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dtUser.Rows[i]["sex"].ToString()) + "</li>";
                    }
                    if (cardtype == "4")//住院
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"../../chengshifuwu/zyhcz.aspx?openid=" + openid + "&cardno=" + HttpUtility.UrlEncode(dtUser.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + cardtype + "&cardname=" + HttpUtility.UrlEncode(dtUser.Rows[i]["cardname"].ToString()) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dtUser.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dtUser.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dtUser.Rows[i]["cardname"].ToString()) + " " + HttpUtility.HtmlEncode(dtUser.Rows[i]["sex"].ToString()) + "</li>";
                    }
                }
                // The reminder comes after all card rows and names the card kind that matches
                // cardtype.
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
                // With zero matching cards, the bind-card prompt is shown instead.
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }
        }
        #endregion
    }
}

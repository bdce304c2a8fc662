/*
 * Shows a WeChat page that lists the visitor's bound cards for refund selection. Page_Load
 * resolves the account id wid and the visitor's openid, either from the query string or through
 * GetOpenId using the account's AppId and AppSecret. It then builds HTML fragments into the public
 * fields BottomMenu and InfoList. GetAllUser and GetUser decide between the card list produced by
 * GetAllCard and a bind-card prompt. Every request that gets past the openid check ends by
 * redirecting to a message page.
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
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Model;

namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    /// <summary>
    /// 免预约挂号退费页面
    /// </summary>
    public partial class SelMZTF : SelraDex.Web.weixin.WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Filled by Page_Load and concatenated into the menu and card links.
        /// </summary>
        public string openid = "";
        public int wid = 0;
        public String cardtype = "";
        /// <summary>
        /// Accumulates li elements by appending; nothing in this class resets it.
        /// </summary>
        public String InfoList = "";

        /// <summary>
        /// Built only on the first, non-postback load.
        /// </summary>
        public string BottomMenu = "";


        /// <summary>
        /// Loads the account row by wid, whose AppId and AppSecret are needed to obtain an openid.
        /// </summary>
        SelraDex.BLL.wx_userweixin bll = new BLL.wx_userweixin();

        ///绑定用户信息
        SelraDex.BLL.YY_UserMain bllYYMain = new BLL.YY_UserMain();
        /// <summary>
        /// Order matters: the account model must be loaded before the openid fallback, and openid
        /// must be known before any HTML or query uses it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");

            openid = MyCommFun.QueryString("openid");
            // If no account exists for wid, a null model makes the AppId access throw inside the
            // try, which falls into the catch redirect.
            SelraDex.Model.wx_userweixin myModel = bll.GetModel(wid);
            if (openid == "" || openid == null)
            {
                try
                {
                    // Any exception from GetOpenId sends the visitor to the WeChat OAuth authorize
                    // page so the request comes back with authorization.
                    openid = MyCommFun.GetOpenId(myModel.AppId, myModel.AppSecret);
                }
                catch
                {
                    Response.Redirect("https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_APP_ID&redirect_uri=http://hospital.example/sytaren/jiaofeiguanli/SelMZTF.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect");
                }
            }
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                // Response.End stops the request, so no menu or card query runs without an openid.
                Response.End();
            }
            else
            {
                //获取菜单

                if (!IsPostBack)
                {
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + openid + "&wid=" + wid + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + openid + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }

                // A card list is produced only when the user is followed (isguanzhu '1') and also
                // passes the Exists check; either failure gives the same bind prompt.
                if (GetAllUser(openid) == true)
                {
                    if (GetUser(openid) == true)
                    {
                        GetAllCard(openid);
                    }
                    else
                        InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
                }
                else
                {
                    InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
                }

                // Response.Redirect ends the response here, so the request finishes on the message
                // page whichever branch ran above.
                string url = "../../chengshifuwu/MessageShow.aspx?Msg=系统升级中,暂停使用!";
                Response.Redirect(url);

            }
        }

        ///判断是否绑定有卡
        protected bool GetUser(string opid)
        {
            // True when the business layer reports a YY_UserMain entry for this openid.
            return bllYYMain.Exists(opid);
        }

        protected bool GetAllUser(string opid)
        {
            // Single quotes are doubled and a null openid is treated as empty before the value is
            // embedded in the SQL; any matching row returns true.
            string strsql = @"SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu
FROM         YY_UserMain where isguanzhu='1'  and openid='" + (opid ?? "").Replace("'", "''") + "'";
            DataTable myData = DbHelperSQL.Query(strsql).Tables[0];
            if (myData.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }
        protected void GetAllCard(string opid)
        {
            // Joins card details to the main user row by mainid, skips deleted rows (isdel '0')
            // and the 住院号 card type, and orders by card number descending.
            string strsql = @"SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz
FROM         YY_UserDetail AS UD,YY_UserMain AS UM
WHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + (opid ?? "").Replace("'", "''") + @"'  and UD.cardtype!='住院号'  order by UD.cardno desc";
            DataTable myData = DbHelperSQL.Query(strsql).Tables[0];
            if (myData.Rows.Count > 0)
            {
                for (int i = 0; i < myData.Rows.Count; i++)
                {
                    // The link query string uses URL-encoded cardno and cardname, while the
                    // visible card type, number and name are HTML-encoded.
                    InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"../../chengshifuwu/jzktf.aspx?cardno=" + HttpUtility.UrlEncode(myData.Rows[i]["cardno"].ToString()) + "&cardname=" + HttpUtility.UrlEncode(myData.Rows[i]["cardname"].ToString()) + "&openid=" + openid + "&wid=" + wid.ToString() + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(myData.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(myData.Rows[i]["cardno"].ToString()) +
                        "</h4></div>" +
                        "<div class=\"ui-list-action\">" +
                        HttpUtility.HtmlEncode(myData.Rows[i]["cardname"].ToString()) + "</div>" +
                        "</li>";
                }
                // With at least one card, a link to bind another card follows the list; with none,
                // only the privacy prompt is added.
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[到个人中心绑定新的卡片信息]</font></li>";
            }
            else
            {
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }
        }

    }
}

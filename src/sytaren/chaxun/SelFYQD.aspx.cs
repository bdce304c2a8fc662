/*
 * Renders, inside the WeChat browser, a list of a visitor's bound inpatient cards with the current
 * admission status of each. Page_Load resolves the visitor's openid from the query string, or
 * through WeChat OAuth when it is absent. It then checks the YY_UserMain records and either asks
 * GetAllCard to build the card list or adds a single prompt item linking to the card-binding page.
 * The openid, wid and cardtype fields are set in Page_Load before GetAllCard reads them, and
 * InfoList and BottomMenu collect the HTML fragments as strings.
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
namespace SelraDex.Web.sytaren.chaxun
{
    public partial class SelFYQD : SelraDex.Web.weixin.WeiXinPage
    {
        /// <summary>
        /// Visitor identity taken from the query string or OAuth; an empty value stops the page
        /// with an alert.
        /// </summary>
        public string openid = "";
        public int wid = 0;
        /// <summary>
        /// Chooses both the SQL filter and the link target in GetAllCard; Page_Load overwrites any
        /// query-string value with "6".
        /// </summary>
        public string cardtype = "";
        /// <summary>
        /// HTML list items added one card at a time; it starts empty on each request because the
        /// page object is created per request.
        /// </summary>
        public string InfoList = "";
        public string BottomMenu = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            // The site id from the request; it picks the wx_userweixin record holding the AppId
            // and AppSecret and is passed on to the HIS query.
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardtype = MyCommFun.QueryString("cardtype"); ;
            SelraDex.Model.wx_userweixin wei = bll.GetModel(wid);
            // With no openid in the query string, it is fetched from WeChat using the credentials
            // of the selected site record.
            if (openid == "" || openid == null)
            {
                try { openid = MyCommFun.GetOpenId(wei.AppId, wei.AppSecret); }
                catch
                {
                    // If fetching the openid throws, the browser is sent to the WeChat OAuth
                    // authorize endpoint so it can come back to this page with a code.
                    Response.Redirect("https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_APP_ID&redirect_uri=http://hospital.example/sytaren/chaxun/SelFYQD.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect");
                }
            }
            // Reached when the openid is still empty; Response.End stops the request, so no list
            // is built.
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>"); Response.End();
            }
            else
            {
                // Forcing "6" makes GetAllCard keep only hospital-number cards, look up their HIS
                // status and link each one to ZYFYList.aspx.
                cardtype = "6";
                // The bottom menu is built only on the first request and not on postbacks; the
                // openid is URL-encoded before it is placed in each link.
                if (!IsPostBack)
                {
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
                // GetAllUser requires a YY_UserMain row for this openid with isguanzhu='1', and
                // GetUser then asks the BLL whether a record exists. Both must succeed before any
                // cards are listed; otherwise one prompt item links to GetBindCardsUrl.
                if (GetAllUser(openid))
                {
                    if (GetUser(openid))//如果后台有该openid对应的卡列表，则只显示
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
        /// <summary>
        /// 根据openid获取手机注册的卡片信息
        /// </summary>
        /// <param name="opid">openid</param>
        /// <returns></returns>
        protected bool GetUser(string opid)
        {
            return bllYYMain.Exists(opid);
        }
        protected bool GetAllUser(string opid)
        {
            // The openid goes through SqlQuote because the query is built by string concatenation
            // rather than with parameters.
            string sql = @"SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu
FROM         YY_UserMain where isguanzhu='1'  and openid='" + SqlQuote(opid) + @"'";
            // Only the first result set is read; any matching row makes the method return true.
            DataTable dt = DbHelperSQL.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取该openid下的所有卡绑定信息
        /// </summary>
        /// <param name="opid">openid</param>
        protected void GetAllCard(string opid)
        {
            // Declared outside the loop, so a status code outside the cases below leaves the
            // previous card's label in place. For card types that skip the HIS lookup, it stays
            // empty.
            string zt = "";
            // Joins each detail row to its main row, skips rows with isdel other than '0', and
            // limits the result to cards owned by this openid.
            string sql = "SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz\r\nFROM         YY_UserDetail AS UD,YY_UserMain AS UM\r\nWHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + SqlQuote(opid) + "'";
            //挂号预约的人员类型
            if (cardtype == "1" || cardtype == "2" || cardtype == "3" || cardtype == "10")
            {
                sql += "  and UD.cardtype!='住院号'";
            }
            else if (cardtype == "4" || cardtype == "5" || cardtype == "6" || cardtype == "9")    //住院预约的人员类型
            {
                sql += "  and UD.cardtype='住院号' ";
            }
            // Sorted by card number in descending order, so the list shows the highest number
            // first.
            sql += " ORDER BY UD.cardno DESC";
            DataTable dt = DbHelperSQL.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (cardtype == "4" || cardtype == "5" || cardtype == "6" || cardtype == "9")
                    {
                        // Looks up the HIS inpatient records whose blh equals this card number,
                        // leaving out brzt '9', with the highest syxh first. Only the first row
                        // sets the status.
                        string sql2 = @"select * from ZY_BRSYK where blh='" + SqlQuote(dt.Rows[i]["cardno"].ToString()) + "' and brzt!='9' order by syxh desc";
                        // Runs against the HIS connection selected by the site id, not the local
                        // database.
                        DataTable dt2 = DbHelperSQL.QueryHIS(sql2, Convert.ToInt32(wid), "HIS").Tables[0];
                        if (dt2.Rows.Count > 0)
                        {
                            // Turns the status code into a label; codes "3" and "8" both get the
                            // same label. When no HIS row exists, the label is set to unknown
                            // below.
                            switch (dt2.Rows[0]["brzt"].ToString())
                            {
                                case "0":
                                    zt = "入院登记";
                                    break;
                                case "1":
                                    zt = "病区分床";
                                    break;
                                case "2":
                                    zt = "病区出院";
                                    break;
                                case "3":
                                    zt = "病人出院";
                                    break;
                                case "4":
                                    zt = "取消结算";
                                    break;
                                case "5":
                                    zt = "进入ICU";
                                    break;
                                case "6":
                                    zt = "进入产房";
                                    break;
                                case "7":
                                    zt = "转科状态";
                                    break;
                                case "8":
                                    zt = "病人出院";
                                    break;
                                case "9":
                                    zt = "作废记录";
                                    break;
                            }
                        }
                        else
                        {
                            zt = "不详";
                        }
                    }
                    // Each type links to its own detail page and passes on openid, cardno, wid and
                    // cardtype. Query values are URL-encoded and displayed fields are
                    // HTML-encoded.
                    if (cardtype == "5")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"ZYYJJList.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + HttpUtility.UrlEncode(cardtype) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " <font color=\"#63B8FF\">" + zt + "</font>";
                    }
                    else if (cardtype == "6")
                    {
                        // The only layout that wraps the text in ui-list-info and ui-list-action
                        // blocks and closes the li; with cardtype forced to "6" by Page_Load, this
                        // is the branch taken.
                        InfoList += "<li class=\"ui-border-t ui-list-item-link\" data-href=\"ZYFYList.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + HttpUtility.UrlEncode(cardtype) + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + "</h4></div><div class=\"ui-list-action\"><font color=\"#63B8FF\">" + zt + "</font></div></li>";
                    }
                    else if (cardtype == "7")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"JJList.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + HttpUtility.UrlEncode(cardtype) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " <font color=\"#63B8FF\">" + zt + "</font>";
                    }
                    else if (cardtype == "8")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"JYList.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + HttpUtility.UrlEncode(cardtype) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " <font color=\"#63B8FF\">" + zt + "</font>";
                    }
                    else if (cardtype == "9")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"ZYBLFY.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + HttpUtility.UrlEncode(cardtype) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " <font color=\"#63B8FF\">" + zt + "</font>";
                    }
                    else if (cardtype == "10")
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"MZHZXX.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + HttpUtility.UrlEncode(cardtype) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " <font color=\"#63B8FF\">" + zt + "</font>";
                    }
                    else
                    {
                        InfoList += " <li class=\"ui-border-t\" data-href=\"SearchData.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&cardno=" + HttpUtility.UrlEncode(dt.Rows[i]["cardno"].ToString()) + "&wid=" + wid + "&cardtype=" + HttpUtility.UrlEncode(cardtype) + "\"><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + " <font color=\"#63B8FF\">" + zt + "</font>";
                    }
                }
            }
            else
            {
                // When the openid has no matching cards, the same binding prompt is shown as in
                // Page_Load.
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }
        }

        /// <summary>
        /// Escapes text for a single-quoted SQL literal by doubling each quote, and treats null as
        /// empty; for example, a'b becomes a''b.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

    }
}

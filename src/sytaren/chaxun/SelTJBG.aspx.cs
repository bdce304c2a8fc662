/*
 * Builds the HTML fragments for a physical-exam report lookup page for a user identified by
 * openid. Page_Load takes the openid from the query string or, failing that, from an OAuth lookup
 * with the account's AppId and AppSecret. On first load it fills BottomMenu with navigation links,
 * then fills InfoList. GetAllCard lists bound cards that have exam records in the hospital system,
 * and it runs only when GetAllUser and GetUser both succeed. Every path that reaches InfoList ends
 * it with a prompt to bind a card, and card numbers and names are HTML-encoded before they go into
 * markup.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.chaxun
{
    public class SelTJBG : weixin.WeiXinPage
    {
        protected HtmlForm form1;

        public string openid = "";
        public int wid = 0;

        /// <summary>
        /// Loads the account record for wid, which supplies the credentials for the openid lookup.
        /// </summary>
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        public string cardtype = "";
        /// <summary>
        /// InfoList and BottomMenu are public strings that Page_Load and GetAllCard only append
        /// HTML to during a request.
        /// </summary>
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            // wid is also passed to every QueryHIS call and into the generated links.
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");

            SelraDex.Model.wx_userweixin weixin = bll.GetModel(wid);

            if (openid == "" || openid == null)
            {
                try
                {
                    // If this lookup throws, the user is redirected to the OAuth authorize page,
                    // which returns them to this page; Response.Redirect ends the request there.
                    openid = MyCommFun.GetOpenId(weixin.AppId, weixin.AppSecret);
                }
                catch
                {
                    Response.Redirect("https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_WEIXIN_APPID&redirect_uri=http://hospital.example/sytaren/chaxun/SelTJBG.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect");
                }
            }
            // An empty openid stops the page with an alert script instead of building any list.
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
            }
            else
            {
                // The bottom menu is built only on the first request, not on postbacks.
                if (!IsPostBack)
                {
                    // The openid sits in a query string, inside a single-quoted JavaScript
                    // literal, inside a double-quoted attribute, so it is URL-encoded, then
                    // JavaScript-string-encoded, then attribute-encoded, in that order.
                    this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(openid))) + "&wid=" + wid + "'\">免费咨询</span></li>";
                    this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlValue(openid) + "\">手机预约</a></li>";
                    this.BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
                //如果绑定过用户
                if (GetAllUser(openid))
                {
                    //如果可以登陆
                    if (GetUser(openid))
                    {
                        //绑定卡与体检卡关联信息（家庭的）
                         GetAllCard(openid);
                    }
                    else
                    {
                        // A followed user who fails GetUser gets only the binding prompt, with no
                        // card items.
                        InfoList = InfoList + "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定体检卡]</font></li>";
                    }
                }
                else
                {
                        InfoList = InfoList + "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定体检卡]</font></li>";
                }
                  
            }
        }
        /// <summary>
        /// 是否存在用户
        /// </summary>  
        protected bool GetUser(string opid)
        {
            return bllYYMain.Exists(opid);
        }

        /// <summary>
        /// 是否存在已关注的用户
        /// </summary>  
        protected bool GetAllUser(string opid)
        {
            // Single quotes in the openid are doubled so the value stays inside the SQL literal.
            // Only rows with isguanzhu '1' count, so an unfollowed openid returns false even when
            // its row exists.
            string sqlUserMainztail = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\nFROM         YY_UserMain where isguanzhu='1'  and openid='" + opid.Replace("'", "''") + "'";
            DataRowCollection rows = DbHelperSQL.Query(sqlUserMainztail).Tables[0].Rows;
            if (rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 显示所有记录
        /// </summary>
        /// <param name="opid"></param>
        protected void GetAllCard(string opid)
        {
            // Deleted cards (isdel other than '0') and cards of type 住院号 are left out. Newest ids
            // come first, which sets the order of the list items.
            string sql = "SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz\r\nFROM         YY_UserDetail AS UD,YY_UserMain AS UM\r\nWHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + opid.Replace("'", "''") + "' and UD.cardtype!='住院号'   order by id desc";
            DataTable dataTable = DbHelperSQL.Query(sql).Tables[0];
            if (dataTable.Rows.Count > 0)
            {
                for (int j = 0; j < dataTable.Rows.Count; j++)
                {
                    // Each card number is looked up in EXAM_BRXXK through QueryHIS, and only the
                    // first matching row's TJPATID is used.
                    string hissql = "select * from EXAM_BRXXK where CARDNO='" + dataTable.Rows[j]["cardno"].ToString().Replace("'", "''") + "'";
                    DataTable hisExaminationBrxxkData = DbHelperSQL.QueryHIS(hissql, wid, "TJGL").Tables[0];
                    if (hisExaminationBrxxkData.Rows.Count > 0)
                    {
                        string hissql2 = "select * from EXAM_TJRYK WHERE TJPATID='" + hisExaminationBrxxkData.Rows[0]["TJPATID"].ToString() + "' ";
                        DataTable hisExaminationTjrykData = DbHelperSQL.QueryHIS(hissql2, wid, "TJGL").Tables[0];
                        // A card with no EXAM_TJRYK rows adds no item. The row count becomes the
                        // label, so three rows show as [3次体检记录].
                        if (hisExaminationTjrykData.Rows.Count > 0)
                        {
                        this.InfoList =this.InfoList+ " <li class=\"ui-border-t ui-list-item-link\" data-href=\"TJBGJL.aspx?openid=" + UrlValue(openid) + "&wid=" + wid + "&patid=" + UrlValue(hisExaminationBrxxkData.Rows[0]["TJPATID"].ToString()) + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + hisExaminationTjrykData.Rows.Count.ToString() + "次体检记录]</font>" + HttpUtility.HtmlEncode(dataTable.Rows[j]["cardno"].ToString()) + "</h4></div><div class=\"ui-list-action\">" + HttpUtility.HtmlEncode(dataTable.Rows[j]["cardname"].ToString()) + "</div></li>";
                        }
                    }
                }
               
            }
            // The binding prompt is appended after the card items whether or not any were added.
            InfoList = InfoList + "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定体检卡]</font></li>";
        }   

        /// <summary>
        /// Null becomes an empty string. The value is URL-encoded first and then attribute-encoded,
        /// so "a b&amp;c" becomes "a+b%26c".
        /// </summary>
        private static string UrlValue(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(value ?? ""));
        }

    }
}

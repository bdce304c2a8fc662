/*
 * Builds the card-selection list for a WeChat payment flow. It first settles the visitor's openid:
 * from the query string, or from WeChat using the account's AppId and AppSecret, or by redirecting
 * to WeChat OAuth. It then fills BottomMenu and InfoList as HTML fragments for the markup.
 * GetAllUser and GetUser must both succeed before GetAllCard lists the bound cards; otherwise one
 * prompt to bind a card is shown.
 */
using System;
using System.Web;
using SelraDex.Common;
using SelraDex.BLL;
using System.Data;
using SelraDex.DBUtility;
using SelraDex.Web.weixin;
using SelraDex.Templates;
using SelraDex.Model;

namespace SelraDex.Web.IHospital.OnlinePay
{
    public class SelPayCard : WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        public string openid = "";
        public int wid = 0;
        public string InfoList = "";
        public string BottomMenu = "";
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            
            //判断是否类微信端访问
            OnlyWeiXinLook();

            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");

            // The account record for wid supplies AppId and AppSecret for the openid lookup below.
            SelraDex.Model.wx_userweixin model = bll.GetModel(wid);

            if (openid == "" || openid == null)
            {
                // Any exception here, including a null reference if model is null, sends the
                // browser to the WeChat OAuth authorize page with snsapi_base scope.
                // Response.Redirect ends the request, so nothing below runs in that case.
                try
                { 
                 openid = MyCommFun.GetOpenId(model.AppId, model.AppSecret);
                }
                catch
                {

                    Response.Redirect("https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_APP_ID&redirect_uri=http://wx.hospital.example/IHospital/OnlinePay/SelPayCard.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect");

                      
                }
            }
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");

                // Response.End stops the page here, so only the alert script is sent.
                Response.End();
            }
            else
            {

                // The menu is built only on the first GET. BottomMenu is an ordinary field, so a
                // postback renders it empty.
                if (!IsPostBack)
                {
                    // The openid is URL-encoded for the query string and then
                    // JavaScript-string-encoded, because the URL sits inside a quoted string in an
                    // onclick handler.
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(openid))
                                    + "&wid=" + wid + "'\">免费咨询</span></li>";

                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";

                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";

                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";

                }

                //判断是否已关注
                if (GetAllUser(openid))
                {
                    // GetAllUser needs a YY_UserMain row with isguanzhu '1' for this openid;
                    // GetUser then asks bllYYMain.Exists. Failing either check gives the same bind
                    // prompt as an empty card list.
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
             
             return bllYYMain.Exists(opid);
             

          
        }

        //判断是否关注
        protected bool GetAllUser(string opid)
        {
            // Single quotes in the openid are doubled so the value stays inside the SQL string
            // literal; a null openid becomes an empty string.
            string sql = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\nFROM         YY_UserMain where isguanzhu='1'  and openid='" + (opid ?? "").Replace("'", "''") + "'";

            DataTable Data = DbHelperSQL.Query(sql).Tables[0];
            
            if (Data.Rows.Count > 0)
            {
                return true;
            }else{
                 return false;
                 }
             
        }

        //已关注查询所有已绑定卡片信息
        protected void GetAllCard(string opid)
        {
                // Joins each YY_UserDetail card to its YY_UserMain owner by mainid. It keeps rows
                // with isdel '0' and drops cards whose type is 住院号.
                string sql = "SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz\r\nFROM         YY_UserDetail AS UD,YY_UserMain AS UM\r\nWHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + (opid ?? "").Replace("'", "''") + "'   and UD.cardtype!='住院号'";

                DataTable Data = DbHelperSQL.Query(sql).Tables[0];
 
            if (Data.Rows.Count > 0)
            {
                for (int i = 0; i < Data.Rows.Count; i++)
                {
                    // Each card becomes one item: the type in brackets before the number, and the
                    // card name on the right. The link uses the openid field, which holds the same
                    // value Page_Load passed in as opid.
                    InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"MZCFLIST.aspx?openid=" + openid + "&cardno=" + Data.Rows[i]["cardno"].ToString()
                        + "&wid=" + wid + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + Data.Rows[i]["cardtype"].ToString() + "]</font>" + Data.Rows[i]["cardno"].ToString() + "</h4></div><div class=\"ui-list-action\">"
                        + Data.Rows[i]["cardname"].ToString() + "</div></li>";
                        
                
                }

                // With at least one card, a trailing item invites binding another; with none, only
                // the privacy prompt appears.
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[到个人中心绑定新的卡片信息]</font></li>";
            }
            else
            {
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }
        }
    }
}

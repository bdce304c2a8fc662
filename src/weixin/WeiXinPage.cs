/*
 * Base page for the WeChat pages. It blocks other browsers, checks whether a card number is bound
 * under an openid, and builds OAuth links for entry pages using the current request's wid.
 */
using System.Data.SqlClient;
using System.Web.UI;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.weixin
{
    /// <summary>
    /// 微信端页面的基类：只许在微信中打开；各入口页的微信网页授权地址
    /// </summary>
    public class WeiXinPage : Page
    {
        /// <summary>
        /// 城市服务本次会话中已用手机号码（或身份证号码）验证过的卡号或住院号
        /// </summary>
        public const string SessionCardNo = "dt_session_checked_cardno";

        /// <summary>
        /// 不是微信客户端打开时，提示并结束
        /// </summary>
        public void OnlyWeiXinLook()
        {
            // A missing user agent is treated as empty, so a client that sends none also gets the
            // notice.
            string userAgent = Request.UserAgent ?? "";
            if (!userAgent.Contains("MicroMessenger"))
            {
                Response.Write("<script>alert('请在微信客户端打开链接');</script>请在微信客户端打开链接");
                Response.End();
            }
        }

        /// <summary>
        /// 卡号（就诊卡号或住院号）在该 openid 的账户下绑定过时为 true
        /// </summary>
        public bool IsOwnCard(string openid, string cardno)
        {
            // Detail rows are joined to main rows by mainid. Unlike the card query in DLYYQR,
            // isdel is not filtered here, so deleted bindings still count. Null arguments are sent
            // as "".
            return DbHelperSQL.Query("SELECT UD.id FROM YY_UserDetail AS UD,YY_UserMain AS UM WHERE UM.id=UD.mainid AND UM.openid=@openid AND UD.cardno=@cardno",
                new SqlParameter("@openid", openid ?? ""), new SqlParameter("@cardno", cardno ?? "")).Tables[0].Rows.Count > 0;
        }

        public string GetBindCardsUrl()
        {
            return OAuthUrl("/sytaren/grzx/BindCards.aspx");
        }

        public string GetZXYYUrl()
        {
            return OAuthUrl("/sytaren/yyxx/YYKSSEAR.aspx");
        }

        public string GetJKDAUrl()
        {
            return OAuthUrl("/sytaren/jkda/RegisterXZ.aspx");
        }

        public string GetCSQXYYUrl()
        {
            return OAuthUrl("/chengshifuwu/inputcard.aspx");
        }

        public string GetCSQXYYsUrl()
        {
            return OAuthUrl("/chengshifuwu/inputcards.aspx");
        }

        public string GetCSFWJZKInputUrl()
        {
            return OAuthUrl("/chengshifuwu/jzkinput.aspx");
        }

        public string GetCSFWJZKTFInputUrl()
        {
            return OAuthUrl("/chengshifuwu/jzktfinput.aspx");
        }

        /// <summary>
        /// 本公众号（wid）的网页授权地址，授权后带 code 转到本站的 path
        /// </summary>
        private string OAuthUrl(string path)
        {
            // The wid is read from the current request. An unknown wid gives a null model and an
            // empty AppId. The return address is the site root plus the path and "?wid=3" when wid
            // is 3.
            int wid = MyCommFun.RequestInt("wid");
            Model.wx_userweixin weixin = new BLL.wx_userweixin().GetModel(wid);
            return MyCommFun.OAuthUrl(weixin == null ? "" : weixin.AppId, MyCommFun.getWebSite() + path + "?wid=" + wid);
        }
    }
}

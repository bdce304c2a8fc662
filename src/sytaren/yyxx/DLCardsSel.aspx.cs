/*
 * Card picker in a booking flow. Page_Load reads wid, openid and the booking values pbmxid,
 * yscode, ghhx and ksdm, falling back to GetOpenId when openid is missing. It redirects to
 * Register.aspx with every value unless the user passes both GetAllUser and GetUser. Users who
 * pass get InfoList from GetAllCard: each bound card except type 住院号 links to DLYYQR.aspx with the
 * booking values, and an add-card link ends the list. Everything runs on first load only.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.Web.UI;
using SelraDex.Templates;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Model;
using Senparc.Weixin.MP.AdvancedAPIs;
using LitJson;

namespace SelraDex.Web.sytaren.yyxx
{
    public class DLCardsSel : SelraDex.Web.weixin.WeiXinPage
    {        
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        public string openid = "";
        public string pbmxid = "";
        public string ghhx = "";
        public string yscode = "";
        public string ksdm = "";
        public int wid = 0;
        public string InfoList = "";
        public string BottomMenu = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
 

        protected void Page_Load(object sender, EventArgs e)
        {
            // All work, OnlyWeiXinLook included, sits inside this check, so a postback renders
            // empty lists.
            if (!IsPostBack)
            {

                OnlyWeiXinLook();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");
                pbmxid = MyCommFun.QueryString("pbmxid");
                yscode = MyCommFun.QueryString("yscode");
                ghhx = MyCommFun.QueryString("ghhx");
                ksdm = MyCommFun.QueryString("ksdm");

                SelraDex.Model.wx_userweixin model = bll.GetModel(wid);
                if (openid == "" || openid == null)
                    openid = model == null ? "" : MyCommFun.GetOpenId(model.AppId, model.AppSecret);//获取用户

                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                }
                else
                {

                    // GetAllUser is checked first, then bllYYMain.Exists through GetUser; failing
                    // either leads to the same Register.aspx redirect.
                    if (GetAllUser(openid))
                    {
                        if (GetUser(openid))
                        {
                            GetAllCard(openid);
                        }
                        else
                        {
                            // Response.Redirect(string) ends the response, so the BottomMenu lines
                            // below run only when GetAllCard was reached.
                            Response.Redirect("../grzx/Register.aspx?wid=" + wid + "&openid=" + openid + "&pbmxid=" + pbmxid + "&yscode=" + yscode + "&ghhx=" + ghhx + "&ksdm=" + ksdm+"");
                        }


                    }
                    else
                    {
                        Response.Redirect("../grzx/Register.aspx?wid=" + wid + "&openid=" + openid + "&pbmxid=" + pbmxid + "&yscode=" + yscode + "&ghhx=" + ghhx + "&ksdm=" + ksdm+"");
                    }
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(openid)) + "&wid=" + wid + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";

                }
            }
        }


        /// <summary>
        /// 判断用户是否注册
        /// </summary>
        /// <param name="opid"></param>
        /// <returns></returns>
        protected bool GetUser(string opid)
        {

            return bllYYMain.Exists(opid);
        }
        /// <summary>
        /// Returns true when at least one YY_UserMain row has this openid with isguanzhu '1'.
        /// Quotes in the openid are doubled first.
        /// </summary>
        protected bool GetAllUser(string opid)
        {
            string strsql = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\n" +
                   "FROM         YY_UserMain where isguanzhu='1'  and openid='" + opid.Replace("'", "''") + "'";
            DataTable dt = DbHelperSQL.Query(strsql).Tables[0];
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
        /// 获取所有绑定就诊卡
        /// </summary>
        /// <param name="opid"></param>
        protected void GetAllCard(string opid)
        {
            // Joins card rows to the user by mainid, keeping rows with isdel '0' and skipping
            // cardtype '住院号'.
            string strsql = "SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz\r\n" +
                            "FROM         YY_UserDetail AS UD,YY_UserMain AS UM\r\n" +
                            "WHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + opid.Replace("'", "''") + "' and UD.cardtype!='住院号'";
            DataTable dt = DbHelperSQL.Query(strsql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Link parameters are URL-encoded and the shown card type, number and name are
                    // HTML-encoded. The type appears in brackets before the number.
                    InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"DLYYQR.aspx?id=" + dt.Rows[i]["id"].ToString() + "&openid=" + HttpUtility.UrlEncode(opid) + "&wid=" + wid + "&pbmxid=" + HttpUtility.UrlEncode(pbmxid) + "&yscode=" + HttpUtility.UrlEncode(yscode) + "&ghhx=" + HttpUtility.UrlEncode(ghhx) + "&ksdm=" + HttpUtility.UrlEncode(ksdm)+"\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dt.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(dt.Rows[i]["cardno"].ToString()) + "</h4></div><div class=\"ui-list-action\">" + HttpUtility.HtmlEncode(dt.Rows[i]["cardname"].ToString()) + "</div></li>";
                }
                // The add-card link is appended in both branches, so the list always ends with it.
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[添加新的就诊卡]</font></li>";
            }
            else
            {
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[添加新的就诊卡]</font></li>";
            }
        }
    }
}

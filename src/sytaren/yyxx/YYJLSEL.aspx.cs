/*
 * Builds a card-picking page for the WeChat browser. On the first request it takes the openid from
 * the query string. If that is empty, it asks MyCommFun.GetOpenId for one, using the AppId and
 * AppSecret of the account that wid selects. If there is still no openid, it writes an alert and
 * ends the response. Otherwise GetAllCard fills InfoList with the user's cards, but only when
 * GetAllUser and GetUser both accept the openid. BottomMenu then collects the footer links.
 */
namespace SelraDex.Web.sytaren.yyxx
{
    using SelraDex.BLL;
    using SelraDex.Common;
    using SelraDex.DBUtility;
    using SelraDex.Model;
    using SelraDex.Web.weixin;
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class YYJLSEL : WeiXinPage
    {
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected HtmlForm form1;
        public string openid = "";
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        public string BottomMenu = "";
        public string InfoList = "";
        public int wid = 0;

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil, and null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value == null) ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// After URL encoding, any apostrophe left is turned into %27, so the value cannot close
        /// the single-quoted JavaScript string it is placed in inside onclick handlers.
        /// </summary>
        private static string UrlText(string value)
        {
            return (value == null) ? "" : HttpUtility.UrlEncode(value).Replace("'", "%27");
        }

        protected bool GetAllUser(string opid)
        {
            // A user counts only if a YY_UserMain row has this openid and isguanzhu='1'; one or
            // more matching rows gives true.
            string strSql = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\nFROM         YY_UserMain where isguanzhu='1'  and openid='" + SqlText(opid) + "'";
            return (DbHelperSQL.Query(strSql).Tables[0].Rows.Count > 0);
        }

        protected void GetAllCard(string opid)
        {
            // Joins each card to its main user through mainid. Soft-deleted cards (isdel not '0')
            // are left out, and so are cards whose cardtype is '住院号'.
            string sql = "SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz\r\nFROM         YY_UserDetail AS UD,YY_UserMain AS UM\r\nWHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + SqlText(opid) + "' and UD.cardtype!='住院号'";
            System.Data.DataTable table = DbHelperSQL.Query(sql).Tables[0];
            if (table.Rows.Count > 0)
            {
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // Appends one item per card, with database text HTML-encoded. The link passes
                    // the card id, the encoded openid and wid on to YYJLSELLIST.aspx.
                    this.InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"YYJLSELLIST.aspx?id=" + table.Rows[i]["id"].ToString() + "&openid=" + UrlText(opid) + "&wid=" + this.wid + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(table.Rows[i]["cardtype"].ToString()) + "]</font>" + HttpUtility.HtmlEncode(table.Rows[i]["cardno"].ToString()) + "</h4></div><div class=\"ui-list-action\">" + HttpUtility.HtmlEncode(table.Rows[i]["cardname"].ToString()) + "</div></li>";
                }
            }
            else
            {
                // With no cards, a single item that does not link anywhere asks the user to add a
                // card in the personal centre first.
                this.InfoList = this.InfoList + "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[请先到个人中心添加卡片信息]</font></li>";
            }
        }

        protected bool GetUser(string opid)
        {
            return this.bllYYMain.Exists(opid);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Fields start empty on every request, so a postback renders an empty list and an
            // empty menu.
            if (!this.IsPostBack)
            {
                base.OnlyWeiXinLook();
                this.wid = MyCommFun.RequestInt("wid");
                this.openid = MyCommFun.QueryString("openid");
                // The account model is loaded even when the query already supplies an openid; it
                // is used only for the fallback, and a null model leads to the empty-openid
                // branch.
                SelraDex.Model.wx_userweixin model = this.bll.GetModel(this.wid);
                if ((this.openid == "") || (this.openid == null))
                {
                    this.openid = model == null ? "" : MyCommFun.GetOpenId(model.AppId, model.AppSecret);
                }
                if (this.openid == "")
                {
                    base.Response.Write("<script>alert('参数错误');</script>");
                    // Ending the response here means neither the card list nor the menu is built.
                    base.Response.End();
                }
                else
                {
                    // The && short-circuits, so bllYYMain.Exists is not called when the isguanzhu
                    // check has already failed.
                    if (this.GetAllUser(this.openid) && this.GetUser(this.openid))
                    {
                        this.GetAllCard(this.openid);
                    }
                    this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + UrlText(this.openid) + "&wid=" + this.wid + "'\">免费咨询</span></li>";
                    this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + this.wid + "\">立即通话</a></li>";
                    this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + this.wid + "&openid=" + UrlText(this.openid) + "\">手机预约</a></li>";
                    // This last link uses a fixed wid value in the URL, not this.wid.
                    this.BottomMenu = this.BottomMenu + "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
            }
        }
    }
}

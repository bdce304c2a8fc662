/*
 * Shows the cards that a user has bound and links each one to BindCardsForm.aspx for viewing or
 * editing. On first load Page_Load resolves openid and stores it with wid in hidden fields. It
 * then requires two checks on YY_UserMain, GetAllUser and GetUser, before calling GetAllCard; if
 * either check fails, the user is sent to Register.aspx. The button handlers read the hidden
 * fields back to redirect to the add form or to step back in the browser history.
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
using SelraDex.DBUtility;
using SelraDex.Common;
using SelraDex.Web.weixin;
using SelraDex.Model;

namespace SelraDex.Web.sytaren.grzx
{
    public partial class BindCards : WeiXinPage
    {
        #region 属性
        public string openid = "";
        public int wid = 0;
        public string InfoList = "";
        public string BottomMenu = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
       /// <summary>
       /// Business object used by GetUser to test whether a registration record exists for an
       /// openid.
       /// </summary>
       SelraDex.BLL.YY_UserMain bllYYMain=new SelraDex.BLL.YY_UserMain();
       #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            // These run on every request, but only the first-load block below uses them; on
            // postbacks the handlers read the hidden fields instead.
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            if (!IsPostBack)
            {

                SelraDex.Model.wx_userweixin model = bll.GetModel(wid); 
                if (openid == "" || openid == null)
                {
                    try
                    {
                        openid = MyCommFun.GetOpenId(model.AppId, model.AppSecret);
                    }
                    catch
                    {
                        // The catch also covers a null model, since a missing account for wid
                        // makes the member access throw; GetBindCardsUrl supplies the redirect
                        // target.
                        Response.Redirect(GetBindCardsUrl());
                    }
                }
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();                    
                }
                else
                {
                    hidopenid.Value = openid;
                    hidwid.Value = wid.ToString();
                    // Both tests must pass: a followed row (isguanzhu='1') from GetAllUser, and
                    // then an existing record from GetUser; either failure leads to Register.aspx.
                    if (GetAllUser(hidopenid.Value.ToString()))
                    {
                        if (GetUser(hidopenid.Value.ToString()))
                        {
                            GetAllCard(hidopenid.Value.ToString());
                        }
                        else
                        {
                            // Response.Redirect ends the response, so on this path and the one
                            // below the bottom menu lines are never reached.
                            Response.Redirect("Register.aspx?openid=" + hidopenid.Value.ToString()+"&wid="+hidwid.Value.ToString());
                        }
                    }
                    else
                    {
                        Response.Redirect("Register.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString());
                    }
                    // Here openid is inserted as it is, without the URL encoding used on the
                    // sibling pages.
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + openid + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
            }
        }
        //是否有用户注册过
        protected bool GetUser(string opid)
        {
            // Registration check delegated to YY_UserMain.Exists; it adds no condition of its own
            // on top of that call.
            return bllYYMain.Exists(opid);
        }
        //是否有关注关注用户
        protected bool GetAllUser(string opid)
        {
            // Returns true when at least one YY_UserMain row has this openid and isguanzhu='1';
            // doubling the quotes keeps openid inside the literal.
            string yonghusql = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\nFROM         YY_UserMain where isguanzhu='1'  and openid='" + opid.Replace("'", "''") + "'";
            DataTable yonghudt = DbHelperSQL.Query(yonghusql).Tables[0];
            if (yonghudt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        //获取该用户所有绑定卡
        protected void GetAllCard(string opid)
        {
            // Joins each detail row to its main row by mainid, skips deleted rows (isdel='0'
            // only), and sorts by highest id first.
            string basesql = @"SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz
FROM         YY_UserDetail AS UD,YY_UserMain AS UM
WHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + opid.Replace("'", "''") + "' order by id desc";

            DataTable basedt = DbHelperSQL.Query(basesql).Tables[0];
               
            if (basedt.Rows.Count > 0)
            {
                 
                for (int i = 0; i < basedt.Rows.Count; i++)
                {
                    // Every stored field is URL-encoded into the link so the form receives the
                    // card's values, and the visible card type, number and name are HTML-encoded;
                    // opid itself goes into the link without encoding.
                    InfoList += @" <li class=""ui-border-t ui-list-item-link"" data-href=""BindCardsForm.aspx?openid="+opid+"&id="+basedt.Rows[i]["id"].ToString()+"&wid="+hidwid.Value.ToString()+"&relation="+HttpUtility.UrlEncode(basedt.Rows[i]["relation"].ToString())+"&cardtype="+HttpUtility.UrlEncode(basedt.Rows[i]["cardtype"].ToString())+"&cardno="+HttpUtility.UrlEncode(basedt.Rows[i]["cardno"].ToString())+"&cardname="+HttpUtility.UrlEncode(basedt.Rows[i]["cardname"].ToString())+"&sfzno="+HttpUtility.UrlEncode(basedt.Rows[i]["sfzno"].ToString())+"&lxdh="+HttpUtility.UrlEncode(basedt.Rows[i]["lxdh"].ToString())+"&lxdz="+HttpUtility.UrlEncode(basedt.Rows[i]["lxdz"].ToString())+@"""><div class=""ui-list-info""><h4><font color=""#63B8FF"">["+HttpUtility.HtmlEncode(basedt.Rows[i]["cardtype"].ToString())+@"]</font>"+HttpUtility.HtmlEncode(basedt.Rows[i]["cardno"].ToString())+@"</h4></div><div class=""ui-list-action"">"+HttpUtility.HtmlEncode(basedt.Rows[i]["cardname"].ToString())+@"</div></li>";
                  
                }
            }
            else
            {
                // With no bound cards, a single placeholder item with a "#" link asks the user to
                // add one.
                InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[没有任何记录，请先添加卡片信息]</font></li>";
            }
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            // Opens the same form as the list links, but without an id or card fields.
            Response.Redirect("BindCardsForm.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString() + "");            
        }

        protected void btnReset_OnClick(object sender, EventArgs e)
        {
        // Steps back two entries in the browser history, since the postback that ran this handler
        // adds an entry of its own.
        Response.Write("<script language=javascript>history.go(-2);</script>");
        }
    }
}

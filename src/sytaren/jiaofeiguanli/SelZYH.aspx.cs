/*
 * Builds a list of a WeChat user's '住院号' cards, each shown with a status label taken from the HIS
 * database and linked to another page through its card number. Page_Load runs OnlyWeiXinLook,
 * reads wid and openid, and gets the openid through the account's AppId/AppSecret when the query
 * string lacks it. On the first load it also sets InfoTilte and builds the BottomMenu links. On
 * every request it then sets cardtype to "4" and chains GetAllUser, GetUser and GetAllCard. Only a
 * user who passes both checks gets card rows; anyone else gets a single prompt item linking to
 * GetBindCardsUrl. The results are kept in public string fields for the page to output.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.Web.weixin;
namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    public class SelZYH : WeiXinPage
    {
        protected HtmlForm form1;

        public string openid = "";
        public int wid = 0;
        /// <summary>
        /// cardtype starts empty and Page_Load assigns "4" only after the first-load block, so the
        /// title check sees the empty value.
        /// </summary>
        public string cardtype = "";
        public string InfoList = "";
        public string InfoTilte = "";
        public string BottomMenu = "";


        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {

            #region 判断微信浏览器

            // This runs on postbacks too, before any parameter is read.
            OnlyWeiXinLook();

            #endregion


            wid = Common.MyCommFun.RequestInt("wid");

            openid = Common.MyCommFun.QueryString("openid");
            if (!IsPostBack)
            {
                SelraDex.Model.wx_userweixin wx = bll.GetModel(wid);
                // If GetOpenId throws, including when GetModel returned null and wx.AppId cannot
                // be read, the user is redirected to the WeChat OAuth authorize page with
                // snsapi_base scope; its return address fixes wid=3 whatever the current wid is.
                if (openid == "" || openid == null)
                {
                    try
                    {
                        openid = Common.MyCommFun.GetOpenId(wx.AppId, wx.AppSecret);
                    }
                    catch
                    {
                        Response.Redirect("https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_APP_ID&redirect_uri=http://wx.hospital.example/sytaren/jiaofeiguanli/SelZYH.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect");
                    }
                }
                // A null openid passes this test, but an empty one, such as an empty value
                // returned by GetOpenId, ends the response with an alert.
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                    return;
                }

               

                // On the first load cardtype is still "" here, so the else branch sets the title.
                if (cardtype == "1" || cardtype == "2")
                {
                    InfoTilte = "选择就诊卡";
                }
                else
                {
                    InfoTilte = "选择住院号";
                }

                // openid passes through UrlParam because it sits inside a single-quoted JavaScript
                // string in onclick; wid is an int and is appended as it stands.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + UrlParam(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
            // Fixing "4" makes GetAllCard keep only '住院号' cards and take the branch that looks up
            // the HIS status; it runs on postbacks too, so InfoList is rebuilt on every request.
            cardtype = "4";
            // Three outcomes: not followed gives the prompt, followed but missing from Exists
            // gives the same prompt, and passing both gives the card list.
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

        /// <summary>
        /// Null becomes "", the value is URL-encoded, and any apostrophe is forced to %27 so it
        /// cannot end a single-quoted JavaScript string; for example O'Neil becomes O%27Neil.
        /// </summary>
        private static string UrlParam(string value)
        {
            return HttpUtility.UrlEncode(value ?? "").Replace("'", "%27");
        }

        protected bool GetUser(string opid)
        {
            if (bllYYMain.Exists(opid))
                return true;
            else
                return false;

        }
        /// <summary>
        /// Returns true when at least one YY_UserMain row has isguanzhu='1' for this openid. Single
        /// quotes are doubled so the value stays inside the SQL literal (a'b becomes a''b), and
        /// null is treated as an empty string.
        /// </summary>
        protected bool GetAllUser(string opid)
        {
            string strSql = @"SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu
FROM         YY_UserMain where isguanzhu='1'  and openid='" + (opid ?? "").Replace("'", "''") + "'";
            DataTable dt1 = DbHelperSQL.Query(strSql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected void GetAllCard(string opid)
        {
            // zyzt is shared by all loop iterations and is not reset per card.
            string zyzt = "";
            string strSql = @"SELECT    UD.id,UD.relation, UD.cardtype, UD.cardno, UD.cardname, UM.sex,UD.sfzno,UD.lxdh,UD.lxdz
FROM         YY_UserDetail AS UD,YY_UserMain AS UM
WHERE UM.id=UD.mainid  AND UD.isdel='0' AND UM.openid='" + (opid ?? "").Replace("'", "''") + "' ";
            // "1" or "2" drops '住院号' cards, "4", "5", "6" or "9" keeps only them, and any other
            // value adds neither a filter nor an ORDER BY.
            if (cardtype == "1" || cardtype == "2")
            {
                strSql += "  and UD.cardtype!='住院号'   ORDER BY UD.cardno DESC";
            }
            else
            {
                if (cardtype == "4" || cardtype == "5" || cardtype == "6" || cardtype == "9")
                {
                    strSql += "  and UD.cardtype='住院号'  ORDER BY UD.cardno DESC";
                }
            }
            DataTable dt1 = DbHelperSQL.Query(strSql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    // Rows produce list items only for these cardtype values; otherwise the loop
                    // adds nothing, though the reminder line below is still appended.
                    if (cardtype == "4" || cardtype == "5" || cardtype == "6" || cardtype == "9")
                    {
                        //判断病人状态 
                        string s = "select * from ZY_BRSYK where blh='" + dt1.Rows[i]["cardno"].ToString().Replace("'", "''") + "' and brzt not in ('3','8','9') order by syxh desc";
                        // The query leaves out brzt 3, 8 and 9 and sorts by syxh descending, so
                        // reading row 0 takes the record with the highest syxh; the HIS connection
                        // is chosen from wid and "HIS".
                        System.Data.DataTable Hdt = DbHelperSQL.QueryHIS(s, Convert.ToInt32(wid), "HIS").Tables[0];
                        if (Hdt.Rows.Count > 0)
                        {
                            #region 判断病人状态
                            // Because the query leaves out 3, 8 and 9, only the labels for 0, 1,
                            // 2, 4, 5, 6 and 7 can be reached; an unlisted value keeps whatever
                            // zyzt held from the previous card.
                            switch (Hdt.Rows[0]["brzt"].ToString())
                            {
                                case "0":
                                    zyzt = "入院登记";
                                    break;
                                case "1":
                                    zyzt = "病区分床";
                                    break;
                                case "2":
                                    zyzt = "病区出院";
                                    break;
                                case "3":
                                    zyzt = "病人出院";
                                    break;
                                case "4":
                                    zyzt = "取消结算";
                                    break;
                                case "5":
                                    zyzt = "进入ICU";
                                    break;
                                case "6":
                                    zyzt = "进入产房";
                                    break;
                                case "7":
                                    zyzt = "转科状态";
                                    break;
                                case "8":
                                    zyzt = "数据转出";
                                    break;
                                case "9":
                                    zyzt = "作废记录";
                                    break;
                            }
                            #endregion

                            // openid is passed through UrlParam, while cardno, cardname and
                            // cardtype go into the link and the visible text as they are read from
                            // the table.
                            InfoList += "<li class=\"ui-border-t ui-list-item-link\" data-href=\"../../chengshifuwu/zyhcz.aspx?openid=" + UrlParam(openid) + "&cardno=" + dt1.Rows[i]["cardno"].ToString()
                                    + "&wid=" + wid + "&cardtype=" + cardtype + "&cardname=" + dt1.Rows[i]["cardname"].ToString() + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + dt1.Rows[i]["cardtype"].ToString() + "]</font>" + dt1.Rows[i]["cardno"].ToString()
                                    + " " + dt1.Rows[i]["cardname"].ToString() + "</h4></div><div class=\"ui-list-action\"><font color=\"#63B8FF\">" + zyzt + "</font></div></li>";

                        }
                        else
                        {
                            // A card with no matching HIS record gets no list item; the "不详" value
                            // is kept only in zyzt.
                            zyzt = "不详";
                        }
                    }
                }
                // The reminder is appended once after the loop whenever at least one card row
                // exists, even if no item was added for any of them.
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
                // With no card rows, the same bind prompt used in Page_Load is shown.
                InfoList += "<li class=\"ui-border-t\" data-href=\"" + GetBindCardsUrl() + "\"><font color=\"#63B8FF\">[为保障隐私,请于个人中心绑定卡片信息]</font></li>";
            }
        }

    }
}

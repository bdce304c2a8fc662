/*
 * Builds the department browser. Top-level rows (class_layer 1) become tab labels, and each
 * category's child rows (class_layer 2, matched by parentid) become a slide of links to kspb.aspx.
 * Page_Load runs only on the first request: it resolves wid and openid, stores them in hidden
 * fields, then calls GetKSLiebiao, which reads wid back from hidwid, so that order matters. The
 * generated HTML sits in KSList and BottomMenu for the markup to print.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.yuanneichaxun
{
    public partial class keshichaxun : SelraDex.Web.weixin.WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string BottomMenu = "";
        /// <summary>
        /// Tab and slide HTML appended by GetKSLiebiao; it stays empty on postbacks.
        /// </summary>
        public string KSList = "";

        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");
                SelraDex.Model.wx_userweixin sm = bll.GetModel(wid);

                // Falls back to MyCommFun.GetOpenId with the account's AppId and AppSecret; an
                // exception from it propagates out of Page_Load.
                if (openid == "" || openid == null) openid = sm == null ? "" : MyCommFun.GetOpenId(sm.AppId, sm.AppSecret);
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                }
                else if (!IsPostBack)
                {
                    // Must be set before GetKSLiebiao, whose queries take wid from hidwid.
                    hidwid.Value = wid.ToString();
                    hidopenid.Value = openid.ToString();
                    GetKSLiebiao();


                    #region 菜单底部

                    string urlOpenid = HttpUtility.UrlEncode(hidopenid.Value.ToString());
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(urlOpenid)) + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.HtmlAttributeEncode(urlOpenid) + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";

                    #endregion
                }
            }
        }

        /// <summary>
        /// Runs one query for the categories plus one per category for its departments, so three
        /// categories cost four queries. The first loop writes every tab label and the second
        /// writes one slide per category in the same row order, so tab i matches slide i.
        /// </summary>
        protected void GetKSLiebiao()
        {
            string sql = "SELECT     id, ksmc FROM  YY_KSGL where class_layer='1' and isdel='0' and wid='" + hidwid.Value.ToString() + "'";
            System.Data.DataTable dt = DbHelperSQL.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                KSList += "<div class=\"sortType clearfix\">";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    KSList += "<span>" + dt.Rows[i]["ksmc"].ToString() + "</span>";
                }
                KSList += "<b><i></i></b></div>";
                KSList += "   <div class=\"sortCon swiper-container\"><div class=\"sortWarp swiper-wrapper clearfix\">";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A category without departments still gets an empty slide, which keeps the
                    // tab and slide counts equal.
                    KSList += "<div class=\"sortList swiper-slide\"><ul class=\"ulList\">";

                    string sqlKS = "SELECT     id, ksmc FROM  YY_KSGL where class_layer='2' and isdel='0' and wid='" + hidwid.Value.ToString() + "' and parentid='" + dt.Rows[i]["id"].ToString() + "'";
                    System.Data.DataTable dtKS = DbHelperSQL.Query(sqlKS).Tables[0];
                    if (dtKS.Rows.Count > 0)
                    {
                        for (int k = 0; k < dtKS.Rows.Count; k++)
                        {
                            // Each link passes the department id and name, wid and the encoded
                            // openid to kspb.aspx; the name also fills the title and the link
                            // text.
                            KSList += "<li><a href=\"../wdaozhen/kspb.aspx?ksid=" + dtKS.Rows[k]["id"].ToString() + "&ksmc=" + dtKS.Rows[k]["ksmc"].ToString() + "&wid=" + hidwid.Value.ToString() + "&openid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(hidopenid.Value.ToString())) + "\" title=\"" + dtKS.Rows[k]["ksmc"].ToString() + "\">" + dtKS.Rows[k]["ksmc"].ToString() + "</a></li>";
                        }
                    }
                    KSList += "</ul></div>";
                }
                // Closes the wrapper and container divs opened before the second loop.
                KSList += " </div></div>";
            }
            else
            {
                // With no categories the page alerts and steps back in history; Response.End stops
                // rendering.
                Response.Write("<script>alert('暂无科室列表！');history.go(-1);</script>");
                Response.End();
            }
        }
    }
}

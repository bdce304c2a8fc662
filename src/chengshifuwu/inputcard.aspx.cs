/*
 * Lets a WeChat user confirm a patient card by entering its number and the phone number stored
 * with it, then moves on to the booking list for that card. The first load copies wid, openid and
 * the booking query values into hidden fields so they are still available on postback. When the
 * query has no openid, it fetches one using the account's AppId and AppSecret. btnPost_OnClick
 * looks the card up in SF_BRXXK, and only when the stored phone matches does it save the card
 * number in the session, which yyjlseldetail checks before deleting a booking.
 */
using SelraDex.Web.weixin;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.DBUtility;
namespace SelraDex.Web.chengshifuwu
{
    public class inputcard : WeiXinPage
    {
        protected HtmlForm form1;
        protected HtmlInputHidden hidpbmxid;
        protected HtmlInputHidden hidyscode;
        protected HtmlInputHidden hidghhx;
        protected HtmlInputHidden hidksdm;
        protected HtmlInputHidden hidtype;
        protected HtmlInputHidden hidwid;
        protected HtmlInputHidden hidopenid;
        protected Button Button1;

        public string InfoList = "";
        public string openid = "";
        public int wid = 0;
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.OnlyWeiXinLook();

                this.hidwid.Value = MyCommFun.RequestInt("wid").ToString();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");
                this.hidopenid.Value = MyCommFun.QueryString("openid");
                this.hidpbmxid.Value = MyCommFun.QueryString("pbmxid");
                this.hidyscode.Value = MyCommFun.QueryString("yscode");
                this.hidghhx.Value = MyCommFun.QueryString("ghhx");
                this.hidksdm.Value = MyCommFun.QueryString("ksdm");
                this.hidtype.Value = MyCommFun.QueryString("type");

                SelraDex.Model.wx_userweixin ent = bll.GetModel(wid);

                if (openid == "" || openid == null)
                {
                    try
                    {
                        // If fetching the openid throws, the user is redirected to GetCSQXYYUrl()
                        // instead of seeing an error page.
                        openid = MyCommFun.GetOpenId(ent.AppId, ent.AppSecret);
                    }
                    catch
                    {
                        Response.Redirect(GetCSQXYYUrl());
                    }
                }
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                }
                else
                {
                    this.hidwid.Value = wid.ToString();
                    this.hidopenid.Value = openid;
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal. Null becomes
        /// an empty string.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string cardno = Request.Form["txtCardno"];
            string lxdh = Request.Form["txtLXDH"];
            string his4 = "select * from SF_BRXXK where cardno='" + SqlValue(cardno) + "'";
            System.Data.DataTable dt4 = SelraDex.DBUtility.DbHelperSQL.QueryHIS(his4, 68, "HIS").Tables[0];
            if (dt4.Rows.Count > 0)
            {
                // The phone check is exact string equality, so any difference in spacing or
                // formatting counts as a mismatch.
                if (dt4.Rows[0]["lxdh"].ToString() == lxdh)
                {
                    // The card is stored before the redirect. yyjlseldetail compares its card id
                    // with this session value before cancelling.
                    Session[SessionCardNo] = cardno;
                    Response.Redirect("yyjlsellist.aspx?id=" + cardno + "&openid=" + this.hidopenid.Value + "&wid=" + this.hidwid.Value);
                }
                else
                {
                    string msg = "WarningShow.aspx?Msg=就诊卡绑定的手机号码不符,请重新输入!";
                    Response.Redirect(msg);
                }
            }
            else
            {
                string msg = "WarningShow.aspx?Msg=输入卡号不存在,请重新输入!";
                Response.Redirect(msg);
            }
        }
        protected void reset_OnClick(object sender, EventArgs e)
        {
        }
    }
}

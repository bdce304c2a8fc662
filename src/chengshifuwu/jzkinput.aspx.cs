/*
 * Shows a card-number entry form to WeChat users. Any request that gets past the openid checks,
 * first load or postback, ends with a redirect to a "system upgrading" message page. Before that,
 * the first load resolves wid and openid, fetches the openid from the account's AppId and
 * AppSecret when the query has none, and stores both in hidden fields. Each button handler looks
 * the entered card up in SF_BRXXK. btnPost_OnClick forwards the card number, patient name, openid
 * and wid to jzkcz.aspx, and reset_OnClick forwards the card number to jfrecord.aspx.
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
    public class jzkinput : WeiXinPage
    {
        protected HtmlForm form1;
        protected HtmlInputHidden hidwid;
        protected HtmlInputHidden hidopenid;
        protected Button btnPost;
        protected Button btnReset;

        public string openid = "";
        public int wid = 0;
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.OnlyWeiXinLook();

                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");

                SelraDex.Model.wx_userweixin entar = bll.GetModel(wid);
                if (openid == "" || openid == null)
                {
                    try
                    {
                        openid = MyCommFun.GetOpenId(entar.AppId, entar.AppSecret);
                    }
                    catch
                    {
                        Response.Redirect(GetCSFWJZKInputUrl());
                    }
                }
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                    return;
                }
                this.hidwid.Value = wid.ToString();
                this.hidopenid.Value = openid;
            }
            // This sits outside the IsPostBack block, so postbacks are redirected as well, before
            // any button click event is handled.
            string msg = "MessageShow.aspx?Msg=系统升级中,暂停使用!";
            Response.Redirect(msg);
        }

        /// <summary>
        /// Uses the same quote doubling as inputcard: each single quote becomes two, and null
        /// becomes empty.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string cardno = Request.Form["txtCardno"];
            // An empty or missing card number goes to the warning page without any query being
            // run.
            if (!string.IsNullOrEmpty(cardno))
            {

                string his4 = "select * from SF_BRXXK where cardno='" + SqlValue(cardno) + "'";
                System.Data.DataTable dt4 = SelraDex.DBUtility.DbHelperSQL.QueryHIS(his4, 3, "HIS").Tables[0];
                if (dt4.Rows.Count > 0)
                {
                    // hzxm from the first matching row is put into the url as cardname.
                    Response.Redirect("jzkcz.aspx?cardno=" + cardno + "&cardname=" + dt4.Rows[0]["hzxm"].ToString() + "&openid=" + this.hidopenid.Value + "&wid=" + this.hidwid.Value);
                }
                else
                {
                    string msg = "WarningShow.aspx?Msg=输入卡号有误,请重新输入!";
                    Response.Redirect(msg);
                }
            }
            else
            {
                string msg = "WarningShow.aspx?Msg=卡号不能为空!";
                Response.Redirect(msg);
            }
        }
        protected void reset_OnClick(object sender, EventArgs e)
        {
            // Repeats the card lookup from btnPost_OnClick but forwards only the card number, to
            // jfrecord.aspx.
            string cardno = Request.Form["txtCardno"];
            if (!string.IsNullOrEmpty(cardno))
            {

                string his4 = "select * from SF_BRXXK where cardno='" + SqlValue(cardno) + "'";
                System.Data.DataTable dt4 = SelraDex.DBUtility.DbHelperSQL.QueryHIS(his4, 3, "HIS").Tables[0];
                if (dt4.Rows.Count > 0)
                {
                    Response.Redirect("jfrecord.aspx?cardno=" + cardno);
                }
                else
                {
                    string msg = "WarningShow.aspx?Msg=输入卡号有误,请重新输入!";
                    Response.Redirect(msg);
                }
            }
            else
            {
                string msg = "WarningShow.aspx?Msg=卡号不能为空!";
                Response.Redirect(msg);
            }
        }
    }
}

/*
 * Lets a patient enter an inpatient number, check it against the hospital system and move on to a
 * follow-up page. On first load Page_Load resolves the account id (wid) and the user id (openid)
 * and stores them in hidden fields, and btnPost_OnClick later reads those fields back, so the
 * handlers depend on that first load having run. btnPost_OnClick looks for a current stay in
 * ZY_BRSYK and forwards to zyhcz.aspx. reset_OnClick looks the number up in SF_BRXXK and forwards
 * to jfrecord.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.DBUtility;
using SelraDex.Web.weixin;

namespace SelraDex.Web.chengshifuwu
{
    public partial class zyhinput : WeiXinPage
    {
        #region 属性
        public string openid = "";
        public int wid = 0;
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();

        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");
                SelraDex.Model.wx_userweixin model = bll.GetModel(wid);
                if (openid == "" || openid == null)
                {
                    try
                    {
                        // If no account exists for wid, model is null and this member access
                        // throws, so the catch below handles that case too and sends the browser
                        // to a fixed OAuth authorize address that returns to this page.
                        openid = MyCommFun.GetOpenId(model.AppId, model.AppSecret);
                    }
                    catch
                    {
                        Response.Redirect("https://open.weixin.qq.com/connect/oauth2/authorize?appid=YOUR_APP_ID&redirect_uri=http://weixin.example/chengshifuwu/zyhinput.aspx?wid=3&response_type=code&scope=snsapi_base&state=1#wechat_redirect");
                    }
                }
                // Only the empty string is tested here, so a null returned by GetOpenId skips the
                // alert and reaches the else branch.
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();

                }
                else
                {
                    // The public fields are reset on every request, so the hidden fields are what
                    // carry wid and openid into btnPost_OnClick on a postback.
                    hidwid.Value = wid.ToString();
                    hidopenid.Value = openid;
                }
            }

            //系统升级暂停
            string url = "MessageShow.aspx?Msg=系统升级中,暂停使用!";
            // This runs for first loads and postbacks alike, after the first-load block;
            // Response.Redirect ends the response at this point.
            Response.Redirect(url);
            
        }
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string cardno = Request.Form["txtCardno"];
            if (!string.IsNullOrEmpty(cardno))
            {  string getcardsql = "select * from ZY_BRSYK where blh= '" + cardno.Replace("'", "''") + "'  and brzt not in (3,8,9)";
                   // hidwid is parsed back into the account id used to pick the HIS connection; an
                   // empty or non-numeric value makes Convert.ToInt32 throw.
                   DataTable carddt = DbHelperSQL.QueryHIS(getcardsql, System.Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
            
                  if (carddt.Rows.Count > 0)
                  {
                      // Only the first matching row supplies the name (hzxm); the number, name and
                      // ids are appended to the query string as they are.
                      Response.Redirect("zyhcz.aspx?cardno=" + cardno + "&cardname=" + carddt.Rows[0]["hzxm"].ToString() + "&openid=" + hidopenid.Value + "&wid=" + hidwid.Value);

                  }
                  else
                  {
                      string url = "WarningShow.aspx?Msg=没有查询到此病人的当前在院信息!";
                      Response.Redirect(url);
                  }


            }
            else
            {
                string url = "WarningShow.aspx?Msg=住院号不能为空!";
                Response.Redirect(url);

            }
        }
        protected void reset_OnClick(object sender, EventArgs e)
        {
            string cardno = Request.Form["txtCardno"];
            if (!string.IsNullOrEmpty(cardno))
            {  string getcardsql = "select * from SF_BRXXK where cardno='" + cardno.Replace("'", "''") + "'";
                   // This lookup passes the fixed value 3 as the second argument rather than the
                   // hidden wid.
                   DataTable carddt = DbHelperSQL.QueryHIS(getcardsql, 3, "HIS").Tables[0];
                  if (carddt.Rows.Count > 0)
                  {
                      Response.Redirect("jfrecord.aspx?cardno=" + cardno);
                  }
                  else
                  {
                      // The failure paths in this handler write an alert script and let the page
                      // render, while btnPost_OnClick redirects to a warning page instead.
                      Response.Write("<script>alert('输入住院号有误,请重新输入!');</script>");
                  }
            }
            else
            {
                Response.Write("<script>alert('住院号不能为空!');</script>");
            }
        }
    }
}

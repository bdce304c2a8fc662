/*
 * Card-check step of a WeChat booking flow. On the first load it copies wid, openid and the
 * booking parameters pbmxid, yscode, ghhx and ksdm into hidden inputs. When no openid was passed,
 * it resolves one from the account's AppId and AppSecret. On submit, btnPost_OnClick looks up the
 * entered card in SF_BRXXK and redirects to yyqr.aspx with the hidden values only when the stored
 * phone number matches. Otherwise it redirects to WarningShow.aspx with a message.
 */
using System;
using System.Linq;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.BLL;
using System.Data;
using Senparc.Weixin.MP;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SelraDex.Web.chengshifuwu
{
    public partial class inputcards : SelraDex.Web.weixin.WeiXinPage
    {
        public string InfoList = "";
        /// <summary>
        /// 微信用户接口
        /// </summary>
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        /// <summary>
        /// 用户接口
        /// </summary>
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        /// <summary>
        /// openid
        /// </summary>
        public string openid = "";
        public int wid = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                hidwid.Value = MyCommFun.RequestInt("wid").ToString();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");
                hidopenid.Value = MyCommFun.QueryString("openid");
                hidpbmxid.Value = MyCommFun.QueryString("pbmxid");
                hidyscode.Value = MyCommFun.QueryString("yscode");
                hidghhx.Value = MyCommFun.QueryString("ghhx");
                hidksdm.Value = MyCommFun.QueryString("ksdm");
                // For an unknown wid, wxmodel may be null, and reading AppId below then throws
                // into the catch.
                SelraDex.Model.wx_userweixin wxmodel = bll.GetModel(wid);
                if (openid == "" || openid == null)
                {
                    try
                    {
                        openid = SelraDex.Common.MyCommFun.GetOpenId(wxmodel.AppId, wxmodel.AppSecret);
                    }
                    catch
                    {
                        // Any failure while resolving the openid sends the user to the URL from
                        // GetCSQXYYsUrl.
                        Response.Redirect(GetCSQXYYsUrl());
                    }
                }
                // An empty openid stops the page with an alert, and Response.End ends the
                // response.
                if (openid == "")
                {
                    Response.Write(
                        "<script>alert('参数错误');</script>");
                    Response.End();
                }
                else
                {
                    // The hidden fields take the resolved openid, so the postback and the
                    // yyqr.aspx link carry it.
                    hidwid.Value = wid.ToString();
                    hidopenid.Value = openid;
                }
            }
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            // Raw posted fields are read by name, not through server controls.
            string cardno = Request.Form["txtCardno"];
            string lxdh = Request.Form["txtLXDH"];

            // 通过就诊卡号查询记录，检查手机号码是否相同，可以匹配的才进入预约确认
            string strsql = "select * from SF_BRXXK where cardno='" + (cardno ?? "").Replace("'", "''") + "'";
            DataTable dt = DbHelperSQL.QueryHIS(strsql, 68, "HIS").Tables[0];
            if (dt.Rows.Count > 0)
            {
                // An exact string comparison on the first matching row, so a stored value with a
                // trailing space does not match the entered one.
                if (dt.Rows[0]["lxdh"].ToString() == lxdh)
                {
                    Response.Redirect("yyqr.aspx?id=" + cardno + "&openid=" + hidopenid.Value + "&wid=" + hidwid.Value + "&pbmxid=" + hidpbmxid.Value + "&yscode=" + hidyscode.Value + "&ghhx=" + hidghhx.Value + "&ksdm=" + hidksdm.Value);
                }
                else
                {
                    string url1 = "WarningShow.aspx?Msg=就诊卡绑定的手机号码不符,请重新输入!";
                    Response.Redirect(url1);
                }
            }
            else
            {
                string url1 = "WarningShow.aspx?Msg=输入卡号不存在,请重新输入!";
                Response.Redirect(url1);
            }
        }

        protected void reset_OnClick(object sender, EventArgs e)
        {

        }

    }
}

/*
 * btnSubmit_Click passes the trimmed user name and password to BLL.manager. On success it stores
 * the administrator under ManagePage.SessionAdmin, the key that ManagePage.OnInit checks. It then
 * writes a cookie, logs the login when logging is on, and follows the return URL.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Common;

namespace SelraDex.Web.admin
{
    /// <summary>
    /// 后台登录：用户名、密码经 BLL.manager 验证后，管理员存入 Session，转回原页
    /// </summary>
    public partial class login : Page
    {
        protected TextBox txtUserName;
        protected TextBox txtPassword;
        protected Button btnSubmit;
        protected Label lblTip;

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Model.manager model = new BLL.manager().GetModel(txtUserName.Text.Trim(), txtPassword.Text.Trim(), true);
            if (model == null)
            {
                lblTip.Text = "用户名或密码有误，请重试！";
                return;
            }
            Session[UI.ManagePage.SessionAdmin] = model;
            Utils.WriteCookie("AdminName", "SelraDex", model.user_name);
            // Same logstatus rule as ManagePage.AddAdminLog, done inline because this page is not
            // a ManagePage.
            if (new BLL.siteconfig().loadConfig().logstatus > 0)
            {
                new BLL.manager_log().Add(model.id, model.user_name, MXEnums.ActionEnum.Login.ToString(), "用户登录");
            }
            string returnUrl = MXRequest.GetQueryString("returnurl");
            // Only paths that begin with "/" are followed, which is the form ManagePage sends as
            // returnurl from RawUrl. For example, "/admin/ksgl/ksgl.aspx" redirects, while a value
            // beginning with "http" leaves the user on this page with a logged-in note.
            if (returnUrl.StartsWith("/"))
            {
                Response.Redirect(returnUrl);
            }
            lblTip.Text = "已登录：" + model.user_name;
        }
    }
}

/*
 * Lets the signed-in admin set a payment password. The first load shows the user name. On submit,
 * the handler checks the login password, compares the two new entries, stores the new password
 * encrypted with the account salt, and then clears the session admin entry.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.BLL;
using SelraDex.Model;
using System.Security.Cryptography;
using SelraDex.Common;

namespace SelraDex.Web.admin.manager
{
    public partial class manager_zfpwd : UI.ManagePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                SelraDex.Model.manager admin = GetAdminInfo();
                ShowInfo(admin.id);
            }
        }

        private void ShowInfo(int _id)
        {
            SelraDex.BLL.manager bll = new SelraDex.BLL.manager();
            SelraDex.Model.manager model = bll.GetModel(_id);
                lblUserName.Text = model.user_name;
            
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            SelraDex.BLL.manager bll = new SelraDex.BLL.manager();
            SelraDex.Model.manager model = GetAdminInfo();
            // The typed login password is encrypted with the stored salt and compared with the
            // stored encrypted value, so no decryption is needed.
            if (DESEncrypt.Encrypt(txtPassword.Text.Trim(), model.salt) != model.password)
            {
                JscriptMsg("登录密码不正确！", "", "Warning");
                    return;
            }
            // Both entries are trimmed first, so two empty entries count as matching.
            if (txtzfPassword.Text.Trim() != txtzfPassword1.Text.Trim())
            {
                JscriptMsg("两次密码不一致！", "", "Warning");
                return;
            }
            model.zfpwd = DESEncrypt.Encrypt(txtzfPassword.Text.Trim(), model.salt);
                if (!bll.Update(model))
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }
                else
                {
                    // The session admin entry is cleared only after a successful update; a failed
                    // save leaves the session as it was.
                    HttpContext.Current.Session[SessionAdmin] = null; //清空admin
                    JscriptMsg("支付密码设置成功！", "manager_zfpwd.aspx", "Success");
                }
            
        }

    }
}

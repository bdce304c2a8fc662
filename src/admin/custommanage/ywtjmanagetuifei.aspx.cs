/*
 * Refund request page. Search finds the YY_JZKCZ order with the given trade number and flag '5'
 * and shows its name, amount, time and refundable amount. Submit checks the refund amount and
 * required fields and requires the refund to be no greater than the refundable amount. It then
 * checks the authorization password typed in against the stored zfpwd value for the current
 * manager. Only on a match does it redirect to ywtjtuifeidd.aspx with the trade number and amount.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SelraDex.DBUtility;//Please add references
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.WeiXinComm;
using Senparc.Weixin.MP;
using Senparc.Weixin.MP.AdvancedAPIs;
using Senparc.Weixin.MP.AdvancedAPIs.User;
using LitJson;
namespace SelraDex.Web.admin.custommanage
{
    public partial class ywtjmanagetuifei : SelraDex.Web.UI.ManagePage  
    {


        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so both buttons are also gated by View
            // permission.
            ChkAdminLevel("weixin_yuanwaitijian", MXEnums.ActionEnum.View.ToString()); //检查权限

        }
        //查询订单信息
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
            if (!string.IsNullOrEmpty(txtDDBH.Text.Trim()))
            {
                // The trade number is passed as a SQL parameter. Only rows with flag '5' are
                // found.
                string strsql = @"SELECT     id, tradeno, cardno, cardname, totalje, flag, remark, createdate, issender
FROM         dbo.YY_JZKCZ WHERE flag='5' and tradeno=@tradeno";
                DataTable dt = DbHelperSQL.Query(strsql, new SqlParameter("@tradeno", txtDDBH.Text.Trim())).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    txtJYDX.Text = dt.Rows[0]["cardname"].ToString();
                    // cardno is kept in a hidden field rather than shown.
                    txtOpenid.Value = dt.Rows[0]["cardno"].ToString();
                    txtJYJE.Text = dt.Rows[0]["totalje"].ToString();
                    txtJYSJ.Text = dt.Rows[0]["createdate"].ToString();
                    // The refundable amount comes from the issender column and fills the box that
                    // Submit later compares against.
                    txtKTFJE.Text = dt.Rows[0]["issender"].ToString();
                }
                else
                {
                    JscriptMsg("没有查询到此订单编号信息！", "back","Error");
                    return;
                }

            }
            else { JscriptMsg("订单编号不能为空！", "back","Error"); return; }
        }
        //提交申请,并退费
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
              // This integer check runs before the empty checks below, so an empty refund amount
              // also fails here, because Convert.ToInt32("") throws, and shows the integer
              // message.
              int aa=  Convert.ToInt32(txtTFJE.Text.Trim());
            }
            catch{JscriptMsg("退费金额只能为整数！", "back","Error"); return; }
           
           
            SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
            if (string.IsNullOrEmpty(txtDDBH.Text.Trim()))
            {
                JscriptMsg("订单编号不能为空！", "back", "Error"); return;
            }
            if (string.IsNullOrEmpty(txtKTFJE.Text.Trim()))
            {
                JscriptMsg("可退费金额不能为空，无法进行退费！", "back", "Error"); return;
            }
            if (string.IsNullOrEmpty(txtTFJE.Text.Trim()))
            {
                JscriptMsg("退费金额不能为空！", "back","Error"); return;
            }
            // Both amounts are compared as decimals; for example, a refund of 50 against a
            // refundable amount of 30 is rejected.
            if (Convert.ToDecimal(txtTFJE.Text.Trim()) > Convert.ToDecimal(txtKTFJE.Text.Trim()))
            {
                JscriptMsg("退费金额不能大于微信可退费金额！", "back", "Error"); return;
            }
            if (string.IsNullOrEmpty(txtSQMM.Text.Trim()))
            {
                JscriptMsg("授权密码不能为空！", "","Warning"); return;
            }
            else
            {
                SelraDex.BLL.manager my_admin = new SelraDex.BLL.manager();
                SelraDex.Model.manager manager = GetAdminInfo();
                // The stored password is read from dt_manager by the logged-in manager's id.
                string userName = "  SELECT     zfpwd FROM         dt_manager where id=" + manager.id;
                DataTable dt = DbHelperSQL.Query(userName).Tables[0];
              
                if (dt.Rows.Count > 0)
                {
                    // The typed password is encrypted with DESEncrypt.Encrypt, using the manager's
                    // salt, and the result must equal the stored zfpwd string exactly.
                    if (SelraDex.Common.DESEncrypt.Encrypt(txtSQMM.Text.Trim(), manager.salt) != dt.Rows[0][0].ToString())
                    {
                        JscriptMsg("授权支付密码不正确，不能进行退费！", "", "Warning");
                        return;
                    }
                    else
                    {
                        Response.Redirect("ywtjtuifeidd.aspx?ddbh=" + txtDDBH.Text.Trim() + "&tuifejine=" + txtTFJE.Text.Trim() + "");
                    }
                }
                else
                {
                    JscriptMsg("未找到相关用户信息！", "", "Warning");
                    return;
                }
       
               
            }
            
           

        }
    }
}

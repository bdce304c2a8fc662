/*
 * Runs an admin refund page: after a view-permission check, the search handler looks up a trade
 * number and fills the name, card number, amount and operator boxes. The submit handler checks the
 * inputs again and reloads the same record so the refund is bounded by stored data rather than the
 * form. It then verifies the authorization password against the current manager's stored value and
 * redirects to weixintuifeidd.aspx with the trade number and amount. Every failure shows a
 * JscriptMsg message and ends the handler.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.DBUtility;
using SelraDex.Web.UI;

namespace SelraDex.Web.admin.custommanage
{
    public partial class weixintuifei : ManagePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_weixintuifei", MXEnums.ActionEnum.View.ToString()); //检查权限
            this.txtJYDH.Focus();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtJYDH.Text.Trim()))
            {
                JscriptMsg("就诊卡编号不能为空！", "back", "Error");
            }
            else if (string.IsNullOrEmpty(txtZYH.Text.Trim()))
            {
                // txtZYH is filled only by a successful search, so an empty box here means no
                // record was loaded before submitting.
                JscriptMsg("联系电话为空，异常的交易单！", "back", "Error");
            }
            else if (string.IsNullOrEmpty(txtTFJE.Text.Trim()))
            {
                JscriptMsg("退费金额不能为空！", "back", "Error");
            }
            else
            {
                try
                {
                    // int.Parse rejects decimals, signs it cannot read and values beyond int
                    // range, so "50" passes while "50.5" shows the message and returns.
                    int a = int.Parse(txtTFJE.Text.Trim());
                }
                catch
                {
                    JscriptMsg("退费金额必须为整数！", "back", "Error");
                    return;
                }
                // Re-queried instead of trusting the read-only boxes, so an edited form cannot
                // raise the limit.
                DataTable dtRecord = GetTopUpRecord(txtJYDH.Text.Trim());
                if (dtRecord.Rows.Count == 0)
                {
                    JscriptMsg("找不到该交易单号信息，请核对交易单号！", "back", "Error");
                    return;
                }
                // The first matching row's issender value is the refund ceiling; Convert.ToDecimal
                // throws if that column is empty or not numeric.
                decimal paidAmount = Convert.ToDecimal(dtRecord.Rows[0]["issender"].ToString().Trim());
                // Only a strictly larger amount is refused: with issender 100, a refund of 100
                // proceeds and 101 is rejected.
                if (Convert.ToDecimal(txtTFJE.Text) > paidAmount)
                {
                    JscriptMsg("微信在线退费金额不能大于该用户微信充值金额！", "back", "Error");
                }
                else
                {
                    if (string.IsNullOrEmpty(txtSQMM.Text.Trim()))
                    {
                        JscriptMsg("授权密码不能为空！", "", "Warning");
                    }
                    else
                    {

                        SelraDex.BLL.manager manageBll = new SelraDex.BLL.manager();

                        SelraDex.Model.manager modelManager = GetAdminInfo();
                        string sql = "  SELECT     zfpwd FROM         dt_manager where id=" + modelManager.id;
                        DataTable sub = DbHelperSQL.Query(sql).Tables[0];
                        if (sub.Rows.Count > 0)
                        {
                            // The entered password is encrypted with the manager's own salt and
                            // compared as a string with the stored zfpwd, so both must come from
                            // the same DESEncrypt scheme.
                            if (DESEncrypt.Encrypt(txtSQMM.Text.Trim(), modelManager.salt) != sub.Rows[0][0].ToString())
                            {
                                JscriptMsg("授权支付密码不正确，不能进行退费！", "", "Warning");
                                return;
                            }
                            // Both values are URL-encoded before going into the query string;
                            // Response.Redirect ends the request here.
                            Response.Redirect("weixintuifeidd.aspx?cardno=" + HttpUtility.UrlEncode(txtJYDH.Text.Trim()) + "&tuifejine=" + HttpUtility.UrlEncode(txtTFJE.Text.Trim()));
                        }
                        else
                        {
                            JscriptMsg("未找到相关用户信息！", "", "Warning");
                        }
                    }
                }
            }
        }

        private DataTable GetTopUpRecord(string tradeno)
        {
            // Matches the trade number (passed as a parameter) among rows with flag '10' whose
            // createdate is no more than 360 days before now.
            string str_yycz = "SELECT  *  FROM [dbo].[YY_JZKCZ] WHERE tradeno=@tradeno and flag ='10'  and CAST(createdate as datetime) >= cast('" + System.DateTime.Now.AddDays(-360) + "' as datetime)";
            SqlParameter[] parameters = { new SqlParameter("@tradeno", tradeno) };
            return DbHelperSQL.Query(str_yycz, parameters).Tables[0];
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            SelraDex.Model.wx_userweixin weixin = GetWeiXinCode();

            if (!string.IsNullOrEmpty(txtJYDH.Text.Trim()))
            {
                //获取医院端订单信息
                string str_yycz = "";
                str_yycz = "SELECT  *  FROM [dbo].[YY_JZKCZ] WHERE tradeno=@tradeno and flag ='10'  and CAST(createdate as datetime) >= cast('" + System.DateTime.Now.AddDays(-360) + "' as datetime)";
                SqlParameter[] parameters = { new SqlParameter("@tradeno", txtJYDH.Text.Trim()) };
                DataTable dt = DbHelperSQL.Query(str_yycz, parameters).Tables[0];
                // When several rows match, only the first one fills the boxes.
                if (dt.Rows.Count > 0)
                {
                    txtHZXM.Text = dt.Rows[0]["cardname"].ToString();
                    txtZYH.Text = dt.Rows[0]["cardno"].ToString();
                    txtWXKT.Text = dt.Rows[0]["issender"].ToString();
                    txtCZRY.Text = dt.Rows[0]["czxm"].ToString();
                }
                else
                {
                    JscriptMsg("找不到该交易单号信息，请核对交易单号！", "back", "Error");
                }
            }
        }
    }
}

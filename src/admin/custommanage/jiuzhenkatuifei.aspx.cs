/*
 * Admin page for refunding money from a patient's visit card. Entering a card number runs
 * txtZYH_OnTextChanged, which looks the patient up in the HIS database and fills in the name,
 * phone and current card balance. It also fills in the total of WeChat top-ups over the last 360
 * days, and opens a zero-balance account when the patient has none. btnSubmit_Click then checks
 * the amount against both figures and checks the admin's authorization password. Only when every
 * check passes does it redirect to jiuzhenkatuifeidd.aspx with the card number and amount, so the
 * card must be looked up before submitting.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using SelraDex.Common;
using SelraDex.Model;
using SelraDex.BLL;

using SelraDex.DBUtility;
namespace SelraDex.Web.admin.custommanage
{
    /// <summary>
    /// Refund-entry page; every request requires the "weixin_jiuzhenkatuifei" View permission.
    /// </summary>
    public class jiuzhenkatuifei : SelraDex.Web.UI.ManagePage
    {
        protected HtmlForm form1;
        protected TextBox txtZYH;
        protected TextBox txtHZXM;
        protected TextBox txtLXDH;
        /// <summary>
        /// Current card balance, written by the card lookup and used as the upper limit for the
        /// refund.
        /// </summary>
        protected TextBox txtCURYUE;
        /// <summary>
        /// Total WeChat top-ups in the last 360 days, written by the card lookup and used as a
        /// second upper limit for the refund.
        /// </summary>
        protected TextBox txtWXKT;
        protected TextBox txtTFJE;
        /// <summary>
        /// Authorization password, checked against the logged-in admin's stored zfpwd value.
        /// </summary>
        protected TextBox txtSQMM;
        protected Button btnSubmit;
       
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on postbacks too, so a submit without the permission is stopped before any
            // handler runs.
            ChkAdminLevel("weixin_jiuzhenkatuifei", MXEnums.ActionEnum.View.ToString()); //检查权限
            txtZYH.Focus();
        }

        /// <summary>
        /// The checks run in a fixed order (card, name, amount, integer, balance, top-up total,
        /// password), and the first one that fails shows a message and ends the handler.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            //就诊卡编号
            if (string.IsNullOrEmpty(txtZYH.Text.Trim()))
            {
                base.JscriptMsg("就诊卡编号不能为空！", "back", "Error");
            }
            else if (string.IsNullOrEmpty(txtHZXM.Text.Trim()))
            {
                base.JscriptMsg("患者姓名为空,卡片异常！", "back", "Error");
            }

            else if (string.IsNullOrEmpty(txtTFJE.Text.Trim()))
            {
                base.JscriptMsg("充值金额不能为空！", "back", "Error");
            }
            else
            {
               
                try
                {
                    // The parsed value is discarded; the parse only rejects input such as "12.5"
                    // or "abc", and the return below stops processing.
                    int jine = int.Parse(txtTFJE.Text.Trim());
                }
                catch
                {
                    base.JscriptMsg("退费金额必须为整数！", "back", "Error");
                    return;
                }
                // Compared as decimals, so an amount of 50 against a balance of "30.00" is
                // rejected.
                if (Convert.ToDecimal(txtTFJE.Text.Trim()) > Convert.ToDecimal(txtCURYUE.Text.Trim()))
                {
                    base.JscriptMsg("退费金额不能大于当前卡片余额！", "back", "Error");
                }
                else
                {

                    // The refund also may not exceed the summed WeChat top-ups; for example, 80
                    // against a total of 60.00 is rejected.
                    if (Convert.ToDecimal(txtTFJE.Text) > Convert.ToDecimal(txtWXKT.Text.Trim()))
                    {
                        base.JscriptMsg("微信在线退费金额不能大于该用户累计微信充值金额！", "back", "Error");
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(txtSQMM.Text.Trim()))
                        {
                            base.JscriptMsg("授权密码不能为空！", "", "Warning");
                        }
                        else
                        {
                            SelraDex.BLL.manager admin_bll = new SelraDex.BLL.manager();
                            SelraDex.Model.manager admin_model = GetAdminInfo();
                            // Reads the stored payment password of the current admin by id.
                            string where = "  SELECT     zfpwd FROM         dt_manager where id=" + admin_model.id;
                            DataTable dt = DbHelperSQL.Query(where).Tables[0];
                            if (dt.Rows.Count > 0)
                            {

                                // The entered password is encrypted with this admin's salt and the
                                // result is compared with the stored string; a mismatch stops the
                                // refund.
                                if (DESEncrypt.Encrypt(txtSQMM.Text.Trim(), admin_model.salt) != dt.Rows[0][0].ToString())
                                {
                                    base.JscriptMsg("授权支付密码不正确，不能进行退费！", "", "Warning");
                                    return;
                                }
                                else {
                                    // Hands the card number and amount to the next page in the
                                    // query string.
                                    Response.Redirect("jiuzhenkatuifeidd.aspx?cardno=" + txtZYH.Text.Trim() + "&tuifejine=" + txtTFJE.Text.Trim());
                                }
                                
                            }
                            else {
                                // No dt_manager row matched the admin's id.
                                base.JscriptMsg("未找到相关用户信息！","","Warning");
                            }

                        }
                      
                    }
                   
                }
               
            }

        }

        /// <summary>
        /// Card lookup that fills in the fields the submit checks depend on.
        /// </summary>
        protected void txtZYH_OnTextChanged(object sender, EventArgs e)
        {
            string sfcardno = txtZYH.Text.Trim();
            // Removes full-width "；" and "？" characters, so "；12345？" becomes "12345" before the
            // query.
            if (sfcardno.Contains("；"))
            {
                sfcardno = sfcardno.Replace("；", "");
            }
            if (sfcardno.Contains("？"))
            {
                sfcardno = sfcardno.Replace("？", "");
            }
            // The WeChat account's id picks the HIS connection used by QueryHIS.
            SelraDex.Model.wx_userweixin usermod = GetWeiXinCode();
            // The emptiness test uses the raw text, so input made only of "；" and "？" still
            // queries with an empty card number.
            if (!string.IsNullOrEmpty(txtZYH.Text.Trim()))
            {
                // Apostrophes are doubled because the card number is placed inside a quoted SQL
                // literal.
                string strwxstr = " select * from SF_BRXXK   where   cardno = '" + sfcardno.Replace("'", "''") + "' ";
                DataTable dt = DbHelperSQL.QueryHIS(strwxstr, usermod.id, "HIS").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    // Replaces the typed text with the stored card number, so later reads of
                    // txtZYH use the database form.
                    txtZYH.Text = dt.Rows[0]["cardno"].ToString();
                    txtHZXM.Text = dt.Rows[0]["hzxm"].ToString();
                    txtLXDH.Text = dt.Rows[0]["lxdh"].ToString();
                    // Looks up the patient's accounts with jlzt = 0 by patid.
                    string yyjz = "select  xh,yjye from YY_JZBRK(nolock) where patid= '" + dt.Rows[0]["patid"].ToString().Replace("'", "''") + "' and jlzt = 0";
                    DataTable dzyyjz = DbHelperSQL.QueryHIS(yyjz, usermod.id, "HIS").Tables[0];
                    // More than one matching account is treated as an anomaly: the card number is
                    // cleared and an error is shown.
                    if (dzyyjz.Rows.Count > 1)
                    {
                        txtZYH.Text = "";
                        base.JscriptMsg("该卡信息存在异常，不能使用微信充值！", "back", "Error");
                    }
                    else if (dzyyjz.Rows.Count > 0)
                    {
                        // Exactly one account: its yjye becomes the balance that the submit checks
                        // against.
                        txtCURYUE.Text = dzyyjz.Rows[0]["yjye"].ToString();


                        // Sums issender for rows in the main database (not HIS) with flag 1 or 7
                        // and a nonzero issender, created within 360 days of now.
                        string chongzhi = "SELECT  SUM(CAST(issender as decimal(18, 2)))   FROM [dbo].[YY_JZKCZ] WHERE cardno='" + txtZYH.Text.Trim().Replace("'", "''") + "' and flag IN ('1','7') and issender!='0' and CAST(createdate as datetime) >= cast('" + System.DateTime.Now.AddDays(-360) + "' as datetime)";
                        DataTable chongzhidt = DbHelperSQL.Query(chongzhi).Tables[0];
                        // SUM over no rows returns NULL, which reads as an empty string, so the
                        // total shows "0".
                        if (string.IsNullOrEmpty(chongzhidt.Rows[0][0].ToString()))
                        {
                            txtWXKT.Text = "0";
                        }
                        else
                        {
                            txtWXKT.Text = chongzhidt.Rows[0][0].ToString();
                        }
                    }
                    else
                    {
                        //插入cardtype为1的数据
                        string sejn = "INSERT INTO YY_JZBRK (patid,hzxm,cardno,cardtype,djrq,czyh,passwd,yjlj,yjye,wb,py,jlzt,djje,kdm,yxq,yhxq,bjje,bjrq,fpbz,tjcs,gsbz,gsrq,zcbz,zkxh,sctjrq,yybdm,dwmc,dbkye,xkrq)\r\n"
                                    + "     VALUES ('" + dt.Rows[0]["patid"].ToString().Replace("'", "''") + "'" + ",'" + dt.Rows[0]["hzxm"].ToString().Replace("'", "''") + "'" + ",'" + dt.Rows[0]["cardno"].ToString().Replace("'", "''") + "'" + ",'1','" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "','888888','','0.00','0.00','','','0','0.00','','"
                                    + "" + System.DateTime.Now.ToString("yyyyMMdd") + "','" + System.DateTime.Now.ToString("yyyyMMdd") + "',"
                                    + "'0.00',null,'0',null,'0',null,'0','0',null,'1','','0.00','" + System.DateTime.Now.ToString("yyyyMMdd") + "')";

                        // When no account exists, the INSERT built above adds one with cardtype 1,
                        // a zero balance and today's dates; a positive row count sets the
                        // displayed balance to 0, while the top-up field is left unchanged.
                        if (DbHelperSQL.ExecuteSqlHIS(sejn, usermod.id) > 0)
                        {
                            txtCURYUE.Text = "0";
                        }


                    }

                    
                }
                else
                {

                    // No patient row for this card: the input is cleared and the card is reported
                    // as invalid.
                    txtZYH.Text = "";
                    base.JscriptMsg("该卡信息查询不到，是无效卡！", "back", "Error");

                }
            }
        }      
    }
}

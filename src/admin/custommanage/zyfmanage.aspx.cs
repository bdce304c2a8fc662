/*
 * Supports refunds of WeChat top-ups for an inpatient looked up by the number typed in txtZYH.
 * btnSearch_Click finds the patient's current admission in the HIS database. It then runs a T-SQL
 * batch there to get the prepayment total, the fee total, the ward and the admission time. It also
 * sums matching top-ups from the local YY_JZKCZ table since admission, and writes everything into
 * text boxes and the hidden txtRYRQ. btnSubmit_Click relies on those posted values: it checks the
 * refund amount against the top-up total, verifies the admin's authorization password and
 * redirects to zyfmanagedd.aspx with card number, amount and admission time.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.Web.UI;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.DBUtility;
namespace SelraDex.Web.admin.custommanage
{
    public partial class zyfmanage : ManagePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Every request, postbacks included, requires the weixin_chongzhiguanli view
            // permission.
            ChkAdminLevel("weixin_chongzhiguanli", MXEnums.ActionEnum.View.ToString()); //检查权限
            
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            SelraDex.Model.wx_userweixin userwx = GetWeiXinCode();
            
            if (!string.IsNullOrEmpty(txtZYH.Text.Trim()))
            {
                // Quotes in the input are doubled to fit the string literal. Admissions with brzt
                // 3, 8 or 9 are excluded, and the highest syxh is taken first, so Rows[0] is the
                // newest.
                string sql = @"select * from ZY_BRSYK where blh= '" + txtZYH.Text.Trim().Replace("'", "''") + "' and brzt not in (3,8,9) order by syxh desc";
                DataTable dtsyxh = DbHelperSQL.QueryHIS(sql,userwx.id,"HIS").Tables[0]; 
                if (dtsyxh.Rows.Count > 0)
                {
                    // The batch returns one row with two columns, 'F' and a message, when no
                    // current admission exists; otherwise it returns yjjlj, yjye, zje, zfje, szbq
                    // and ryrq.
                    string sql2 = @" 
declare @yjjlj ut_money,  
  @yjye ut_money,  
  @zje ut_money,  
  @zfje ut_money,
@szbq ut_mc32 ,
@ryrq ut_rq16
  
if not exists(select 1 from ZY_BRSYK(NOLOCK) where syxh = '" + dtsyxh.Rows[0]["syxh"].ToString() + @"' and brzt not in (3,8,9)) begin  
 select 'F','没有查询到此病人的当前在院信息！'  
 return  
end  
  
select @yjjlj = SUM(jje-dje) from ZYB_BRYJK(NOLOCK) where syxh = '" + dtsyxh.Rows[0]["syxh"].ToString() + @"' and jlzt =0   select top 1  @yjye = yje from ZYB_BRYJK(NOLOCK) where syxh = '" + dtsyxh.Rows[0]["syxh"].ToString() + @"' order by xh desc  select  @ryrq=ryrq from ZY_BRSYK(NOLOCK) where syxh = '" + dtsyxh.Rows[0]["syxh"].ToString() + @"' and brzt not in (3,8,9) select @zje = zje-yhje,@zfje = zfje from ZY_BRJSK(NOLOCK) WHERE syxh = '" + dtsyxh.Rows[0]["syxh"].ToString() + @"' and jlzt = 0 and ybjszt <> 2  select @szbq =name from ZY_BQDMK where id=(select bqdm from ZY_BRSYK where syxh='" + dtsyxh.Rows[0]["syxh"].ToString() + @"')  select isnull(@yjjlj,0) yjjlj,isnull(@yjye,0) - ISNULL(@zfje,0)  yjye,@zje zje,@zfje zfje, @szbq szbq ,  @ryrq ryrq   ";
                    DataTable dt2 = DbHelperSQL.QueryHIS(sql2, userwx.id, "HIS").Tables[0];  
                   string ryrq = dt2.Rows[0]["ryrq"].ToString();
                   // ryrq is split by position: the first eight characters become year-month-day
                   // with dashes, and the rest follows after a space, so "YYYYMMDDrest" becomes
                   // "YYYY-MM-DD rest". Shorter text throws.
                   string ryrqsql = ryrq.Substring(0, 4) + "-" + ryrq.Substring(4, 2) + "-" + ryrq.Substring(6, 2) + " " + ryrq.Substring(8);
                   txtRYRQ.Value = ryrqsql;
                    // Counts only top-ups with flag 2 or 8 and a nonzero issender that were
                    // created at or after the admission time.
                    string sql3 = @"SELECT  SUM(CAST(issender as decimal(18, 2)))   FROM [dbo].[YY_JZKCZ] WHERE cardno='" + txtZYH.Text.Trim().Replace("'", "''") + "' and flag in ('2','8') and issender!='0' and CAST(createdate as datetime) >= cast('" + ryrqsql + "' as datetime)";
                    DataTable dt3 = DbHelperSQL.Query(sql3).Tables[0];  
                    // The column count tells the six-column result from the two-column not-found
                    // reply.
                    if (dt2.Columns.Count > 2)
                    { 
                        txtHZXM.Text = dtsyxh.Rows[0]["hzxm"].ToString();
                        txtSZBQ.Text = dt2.Rows[0]["szbq"].ToString();
                        // Cuts the text to two decimals without rounding, so "1234.5678" becomes
                        // "1234.56".
                        txtYJJLJ.Text = dt2.Rows[0]["yjjlj"].ToString().Substring(0, dt2.Rows[0]["yjjlj"].ToString().IndexOf(".") + 3);
                        string zje = dt2.Rows[0]["zje"].ToString();
                        // Unlike the line above, a value without a decimal point is kept whole.
                        txtFYZJE.Text = zje.IndexOf(".") >= 0 ? zje.Substring(0, zje.IndexOf(".") + 3) : zje;
                        if (string.IsNullOrEmpty(txtYJJLJ.Text))
                        {
                            txtYJJLJ.Text = "0";
                        }
                        if (string.IsNullOrEmpty(txtFYZJE.Text))
                        {
                            txtFYZJE.Text = "0";
                        }
                        // Balance equals prepayment minus fees: 1000.00 minus 350.25 gives 649.75.
                        txtYJJYE.Text = (Convert.ToDecimal(txtYJJLJ.Text) - Convert.ToDecimal(txtFYZJE.Text)).ToString();
                        if (dt3.Rows.Count > 0)
                        {
                            // SUM over no matching rows still returns one row, holding NULL, which
                            // shows as empty text and is turned into "0".
                            if (string.IsNullOrEmpty(dt3.Rows[0][0].ToString()))
                            {
                                txtWXGZLJ.Text = "0";
                            }
                            else
                            {
                                 txtWXGZLJ.Text = dt3.Rows[0][0].ToString();   
                            }
                        }
                        else
                        {
                            txtWXGZLJ.Text = "0";
                        }

                    }
                    else
                    {
                        txtHZXM.Text = "";
                        txtSZBQ.Text = "";
                        txtYJJLJ.Text = "";
                        txtFYZJE.Text = "";
                        txtWXGZLJ.Text = "";
                    }
                }
                else
                {
                    JscriptMsg("没有查询到此病人的当前在院信息！", "back", "Error"); 
                }

            }
            else
            {
                JscriptMsg("住院号不能为空！", "back", "Error"); 
            }
        }
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            decimal result = 0;
            try
            {
              // A non-numeric amount, including an empty field, stops here with an error message.
              result = Convert.ToDecimal(txtTFJE.Text.Trim());
            }
            catch
            {
                JscriptMsg("退费金额不是数字！", "back", "Error"); 
                return;
            }
            SelraDex.Model.wx_userweixin userwx = GetWeiXinCode();
            if (string.IsNullOrEmpty(txtZYH.Text.Trim()))
            {
                JscriptMsg("住院号不能为空！", "back", "Error");
            }
            else if (string.IsNullOrEmpty(txtYJJLJ.Text.Trim()))
            {
                JscriptMsg("预交金累计不能为空，无法进行退费！", "back", "Error"); 
            }
            else if (string.IsNullOrEmpty(txtTFJE.Text.Trim()))
            {
                JscriptMsg("退费金额不能为空！", "back", "Error"); 
            }
            else if (Convert.ToDecimal(txtTFJE.Text.Trim()) > Convert.ToDecimal(txtWXGZLJ.Text.Trim()))
            {
                JscriptMsg("退费金额不能大于微信充值金额累计！", "back", "Error"); 
            }
            else if (string.IsNullOrEmpty(txtSQMM.Text.Trim()))
            {
                JscriptMsg("授权密码不能为空！", "",  "Warning"); 
            }
            else
            {
                SelraDex.BLL.manager managerDal = new SelraDex.BLL.manager();
                SelraDex.Model.manager admin_info = GetAdminInfo();
                string sql = @"  SELECT     zfpwd FROM         dt_manager where id=" + admin_info.id;
                DataTable dtpwd = DbHelperSQL.Query(sql).Tables[0];
                if (dtpwd.Rows.Count > 0)
                {
                    // The typed password is encrypted with the admin's salt and compared with the
                    // stored zfpwd; a mismatch stops the refund.
                    if (SelraDex.Common.DESEncrypt.Encrypt(txtSQMM.Text.Trim(), admin_info.salt) != dtpwd.Rows[0][0].ToString())
                    {
                        JscriptMsg("授权支付密码不正确，不能进行退费！", "", "Warning"); 
                        return;
                    }
                    
                    // Hands card number, amount and admission time to zyfmanagedd.aspx in the
                    // query string.
                    Response.Redirect("zyfmanagedd.aspx?cardno=" + txtZYH.Text.Trim() + "&tuifejine=" + txtTFJE.Text.Trim()+ "&ryrq=" + txtRYRQ.Value);

                }
                else
                {
                    JscriptMsg("未找到相关用户信息！", "", "Warning"); 
                }
            }
        }
    }
}

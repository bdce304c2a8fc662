/*
 * Admin page for topping up a card. When the card number changes, txtZYH_OnTextChanged looks the
 * card up in the HIS database and fills in the name, phone and yjye. If the card has no YY_JZBRK
 * row, it inserts one first. On submit, btnSubmit_Click checks the card number, the name and an
 * integer amount from 1 to 1000, then redirects to jzkczconfirm.aspx with the amount times 100 and
 * entertype 7. The two handlers share only the text boxes, and txtHZXM is only filled by the
 * lookup, so the lookup must succeed before submit can pass.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.Templates;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Model;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Imaging;
using LitJson;
using Senparc.Weixin.MP.AdvancedAPIs;

namespace SelraDex.Web.admin.custommanage
{
    public class jiuzhenkachongzhi : SelraDex.Web.UI.ManagePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtZYH;
        protected System.Web.UI.WebControls.TextBox txtHZXM;
        protected System.Web.UI.WebControls.TextBox txtLXDH;
        protected System.Web.UI.WebControls.TextBox txtCURYUE;
        protected System.Web.UI.WebControls.TextBox txtCZJE;
        protected System.Web.UI.WebControls.Button btnSubmit;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The cursor goes to the card-number box on every request, postbacks included.
            this.txtZYH.Focus();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtZYH.Text.Trim()))
            {
                JscriptMsg("就诊卡编号不能为空！", "back", "Error");
                return;
            }

            // Only txtZYH_OnTextChanged fills the name box, so an empty name means the lookup did
            // not find or accept the card.
            if (string.IsNullOrEmpty(this.txtHZXM.Text.Trim()))
            {
                JscriptMsg("患者姓名为空,卡片异常！", "back", "Error");
                return;
            }

            if (string.IsNullOrEmpty(this.txtCZJE.Text.Trim()))
            {
                JscriptMsg("充值金额不能为空！", "back", "Error");
                return;
            }

            // int.Parse throws on text that is not a whole number, such as "12.5", or that is too
            // large for an int, and that leads to the "must be an integer" message. The parsed d
            // is discarded, and the text is converted again below.
            try
            {
                int d = int.Parse(this.txtCZJE.Text.Trim());
            }
            catch
            {
                JscriptMsg("交费金额必须为整数！", "back", "Error");
                return;
            }

            // Accepted range is 1 to 1000: "0" or "-5" hits this branch and "1001" hits the next
            // one.
            if (Convert.ToInt32(this.txtCZJE.Text.Trim()) <= 0)
            {
                JscriptMsg("交费金额必须大于0！", "back", "Error");
                return;
            }
            if (Convert.ToInt32(this.txtCZJE.Text.Trim()) > 1000)
            {
                JscriptMsg("单次缴费金额不能大于1000元！", "back", "Error");
                return;
            }

            // The amount is scaled by 100, so 250 becomes czje=25000. The lxdh value is sent with
            // a literal label text in front of the phone number.
            string url = "jzkczconfirm.aspx?cardno=" + this.txtZYH.Text.Trim() + "&cardname=" + this.txtHZXM.Text.Trim() + "&lxdh=联系电话：" + this.txtLXDH.Text.Trim() + "&czje=" + Convert.ToInt32(this.txtCZJE.Text.Trim()) * 100 + "&entertype=7";

            Response.Redirect(url);
        }

        /// <summary>
        /// Card lookup that runs when the card number changes. It fills the form, or clears the
        /// card box and shows an error.
        /// </summary>
        protected void txtZYH_OnTextChanged(object sender, EventArgs e)
        {
            string cardno = this.txtZYH.Text.Trim();

            // The full-width semicolon and question mark are stripped, so "；12345？" becomes
            // "12345" before matching.
            if (cardno.Contains("；"))
            {
                cardno = cardno.Replace("；", "");
            }

            if (cardno.Contains("？"))
            {
                cardno = cardno.Replace("？", "");
            }

            // model.id is passed to every HIS query and insert below.
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();

            //就诊卡信息验证
            if (!string.IsNullOrEmpty(this.txtZYH.Text.Trim()))
            {
                // Single quotes in the card number are doubled before it goes into the SQL text.
                string strsql = "select * from SF_BRXXK   where   cardno = '" + cardno.Replace("'", "''") + "' ";

                DataTable tempdetail = DbHelperSQL.QueryHIS(strsql, model.id, "HIS").Tables[0];
                // Only the first matching SF_BRXXK row is used.
                if (tempdetail.Rows.Count > 0)
                {
                    // This writes back the stored card number, replacing the raw input that may
                    // still contain the stripped characters.
                    this.txtZYH.Text = tempdetail.Rows[0]["cardno"].ToString();
                    this.txtHZXM.Text = tempdetail.Rows[0]["hzxm"].ToString();
                    this.txtLXDH.Text = tempdetail.Rows[0]["lxdh"].ToString();

                    //余额查询
                    string sql = "select  xh,yjye from YY_JZBRK(nolock) where patid= '" + tempdetail.Rows[0]["patid"].ToString() + "' and jlzt = 0";

                    // Only rows with jlzt = 0 are read for this patid.
                    DataTable tempYUE = DbHelperSQL.QueryHIS(sql, model.id, "HIS").Tables[0];

                    // Zero or one row is accepted: one row supplies yjye, and zero rows trigger
                    // the insert. Two or more rows clear the card box and show an error.
                    if (tempYUE.Rows.Count <= 1)
                    {
                        if (tempYUE.Rows.Count > 0)
                        {
                            this.txtCURYUE.Text = tempYUE.Rows[0]["yjye"].ToString();
                        }
                        //就诊卡下无就诊病人卡时，补建一条记录
                        else
                        {
                            // patid, hzxm and cardno are bound as parameters. The other columns
                            // are literals: zero amounts, jlzt '0', and timestamps formatted from
                            // the current time.
                            string strins = "INSERT INTO YY_JZBRK (patid,hzxm,cardno,cardtype,djrq,czyh,passwd,yjlj,yjye,wb,py,jlzt,djje,kdm,yxq,yhxq,bjje,bjrq,fpbz,tjcs,gsbz,gsrq,zcbz,zkxh,sctjrq,yybdm,dwmc,dbkye,xkrq)\r\n" +
                                            "     VALUES (@patid,@hzxm,@cardno,'1','" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "','888888','','0.00','0.00','','','0','0.00','','" + System.DateTime.Now.ToString("yyyyMMdd") + "','" + System.DateTime.Now.ToString("yyyyMMdd") + "','0.00',null,'0',null,'0',null,'0','0',null,'1','','0.00','" + System.DateTime.Now.ToString("yyyyMMdd") + "')";



                            // txtCURYUE becomes "0" only when the insert reports affected rows;
                            // otherwise it keeps its previous text.
                            if (DbHelperSQL.ExecuteSqlHIS(strins, model.id, new SqlParameter("@patid", tempdetail.Rows[0]["patid"].ToString()), new SqlParameter("@hzxm", tempdetail.Rows[0]["hzxm"].ToString()), new SqlParameter("@cardno", tempdetail.Rows[0]["cardno"].ToString())) > 0)
                            {
                                this.txtCURYUE.Text = "0";
                            }
                        }
                    }
                    else
                    {
                        this.txtZYH.Text = "";
                        JscriptMsg("该卡信息存在异常，不能使用微信充值！", "back", "Error");
                    }
                }
                else
                {
                    this.txtZYH.Text = "";
                    JscriptMsg("该卡信息查询不到，是无效卡！", "back", "Error");
                }
            }
        }
    }
}

/*
 * Payment entry form. On the first load it fills a type dropdown from YY_SFLX rows returned for
 * the current admin's id. Submit checks that the number box and the amount are filled in, then
 * checks that the amount is a whole number from 1 to 1000000. It then redirects to
 * jzkczconfirm.aspx, passing the entered values in the query string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using SelraDex.DBUtility;//Please add references
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.WeiXinComm;

namespace SelraDex.Web.admin.custommanage
{
    public partial class weixinjiaofei : SelraDex.Web.UI.ManagePage
    {
        protected SelraDex.Model.manager admin_info;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                admin_info = GetAdminInfo();
                TreeBind(admin_info.id.ToString());
                
            }
            // Runs on every request, so the cursor returns to the number box after each postback.
            txtZYH.Focus(); 
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtZYH.Text.Trim()))
            {
                JscriptMsg("住院编号！", "back", "Error"); return;
            }
            if (string.IsNullOrEmpty(txtCZJE.Text.Trim()))
            {
                JscriptMsg("充值金额不能为空！", "back","Error"); return;
            }
            try
            {
                // Parsing here only proves the amount is an integer; the parsed value is not kept,
                // and the amount is converted again below.
                int zhenshuo = int.Parse(txtCZJE.Text.Trim());
            }
            catch
            {
                JscriptMsg("交费金额必须为整数！", "back","Error"); return;
            }
            // Together with the next check, this allows only amounts from 1 to 1000000.
            if (Convert.ToInt32(txtCZJE.Text.Trim()) <= 0)
            {
                JscriptMsg("交费金额必须大于0！", "back","Error"); return;
            }
            if (Convert.ToInt32(txtCZJE.Text.Trim()) > 1000000)
            {
                JscriptMsg("单次缴费金额不能大于1000000元！", "back","Error"); return;
            }
            else
            {

                // The amount is sent multiplied by 100, so 25 becomes czje=2500. The number box is
                // sent both as cardno and, after a fixed text prefix, as lxdh. entertype is always
                // 10, and sfxmlx is the selected type id.
                string callUrl = "jzkczconfirm.aspx?cardno=" + txtZYH.Text.Trim() + "&cardname=" + txtHZXM.Text.Trim() + "&lxdh=联系电话：" + txtZYH.Text.Trim() + "&czje=" + (Convert.ToInt32(txtCZJE.Text.Trim()) * 100) + "&entertype=10&sfxmlx=" + ddlSsks.SelectedValue.ToString() + "";

                Response.Redirect(callUrl);
            }       
           
        }

        /// <summary>
        /// Here nav_type carries the admin id that is passed to GetList4. Every returned row is
        /// added as a plain name with its SFLXID as the value; there is no root entry and no
        /// indentation.
        /// </summary>
        private void TreeBind(string nav_type)
        {
            SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
            SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();
            DataTable dt = bll.GetList4(nav_type);
            ddlSsks.Items.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                string _id = dr["SFLXID"].ToString();
                int _classlayer = int.Parse(dr["CLASS_LAYER"].ToString());
                string _name = dr["SFLXNAME"].ToString().Trim();
                ddlSsks.Items.Add(new ListItem(_name, _id));
            }
        }
        
    }
}

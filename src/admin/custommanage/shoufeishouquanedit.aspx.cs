/*
 * Edits one grant that links a fee category to an admin user. Page_Load works out add or edit mode
 * from the query string on every request. On first load it checks view rights, fills the category
 * tree and the user list, and in edit mode selects the stored pair. On submit, the handler checks
 * add or edit rights, then DoAdd or DoEdit copies both selections and the checkbox into a
 * YY_SFLXSQ record and logs it. Both save paths turn every failure into false, which the submit
 * handler shows as one generic error.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.Web.UI;
namespace SelraDex.Web.admin.custommanage
{
    public partial class shoufeishouquanedit : ManagePage
    {
        protected int keshi_id = 0;
        /// <summary>
        /// Reset to Add on every request, and only Page_Load switches it to Edit. Page_Load runs
        /// before btnSubmit_Click, so the click always sees the mode from the current query string.
        /// </summary>
        private string action = MXEnums.ActionEnum.Add.ToString(); //操作类型
        private int id = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // This local shadows the field, so the field changes only through the explicit
            // this.action assignment below.
            string action = MXRequest.GetQueryString("action");
            id = MXRequest.GetQueryInt("id");
            if (!string.IsNullOrEmpty(action) && action == MXEnums.ActionEnum.Edit.ToString())
            {
                this.action = MXEnums.ActionEnum.Edit.ToString(); //修改类型
                // Edit mode stops here when id is missing (0) or the record no longer exists,
                // before any list is bound.
                if (id == 0)
                {
                    JscriptMsg("传输参数不正确！", "back", "Error");
                    return;
                }
                if (!new BLL.YY_SFLXSQ().Exists(id))
                {
                    JscriptMsg("授权信息不存在或已被删除！", "back", "Error");
                    return;
                }
            }
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_shoufeishouquan", MXEnums.ActionEnum.View.ToString()); //检查权限
                TreeBind(MXEnums.NavigationEnum.Card.ToString());
                TreeBind2(0);
                if (action == MXEnums.ActionEnum.Edit.ToString()) //修改类型
                {
                    ShowInfo(id);
                }
            }
        }

        #region 绑定收费类别
        private void TreeBind(string nav_type)
        {
            SelraDex.Model.wx_userweixin wx = GetWeiXinCode();
            SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();
            
            DataTable dt = bll.GetList3(0);
            ddlSsks.Items.Clear();
            // The placeholder value parses to 0 wherever the selection is converted with
            // Convert.ToInt32.
            ddlSsks.Items.Add(new ListItem("所有收费类别", "0000"));
            foreach (DataRow dr in dt.Rows) {
                string id = dr["SFLXID"].ToString();
                int layer = int.Parse(dr["CLASS_LAYER"].ToString());
                string title = dr["SFLXNAME"].ToString().Trim();

                // Layer-1 rows are added flat. Deeper rows get a "├ " marker and then a prefix
                // built by Utils.StringOfChar from layer − 1 and a full-width space, so layer 3
                // passes 2.
                if (layer == 1)
                {
                    ddlSsks.Items.Add(new ListItem(title, id));
                }
                else
                {
                    title = "├ " + title;
                    title = Utils.StringOfChar(layer - 1, "　") + title;
                    ddlSsks.Items.Add(new ListItem(title, id));
                }
            }
        }
        #endregion

        protected void ddlSsks_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilding clears the user list and its selection, so a user picked before the
            // category change has to be chosen again.
            TreeBind2(Convert.ToInt32(ddlSsks.SelectedValue.ToString()));
        }

        #region 绑定用户
        private void TreeBind2(int nav_type)
        {
            SelraDex.Model.wx_userweixin wx = GetWeiXinCode();
            SelraDex.BLL.manager bll = new BLL.manager();

            DataTable dt = bll.GetList(1000,"","user_name").Tables[0];
            ddlZhuanjia.Items.Clear();
            ddlZhuanjia.Items.Add(new ListItem("请先选择用户", "0"));
            foreach (DataRow dr in dt.Rows)
            {
                string id = dr["id"].ToString();
                string title = dr["real_name"].ToString().Trim();

              
                    ddlZhuanjia.Items.Add(new ListItem(title, id));
                
            }
        }
        #endregion

        #region 赋值操作=================================
        private void ShowInfo(int _id)
        {
            SelraDex.BLL.YY_SFLXSQ bll = new SelraDex.BLL.YY_SFLXSQ();
            SelraDex.Model.YY_SFLXSQ model = bll.GetModel(_id);
            // DropDownList.SelectedValue throws if the stored id is not among the bound items, for
            // example a category or user removed since the grant was saved.
            ddlSsks.SelectedValue = model.SFLEID.ToString();
            ddlZhuanjia.SelectedValue = model.USERID.ToString();
        }
        #endregion

        #region 增删改操作================================
        private bool DoAdd()
        {
            try
            {
                SelraDex.Model.wx_userweixin wx = GetWeiXinCode();

                SelraDex.Model.YY_SFLXSQ model = new SelraDex.Model.YY_SFLXSQ();
                SelraDex.BLL.YY_SFLXSQ bll = new BLL.YY_SFLXSQ();

                model.SFLEID = Convert.ToInt32(ddlSsks.SelectedValue.ToString());
                model.USERID = Convert.ToInt32(ddlZhuanjia.SelectedValue.ToString());
                if (model.USERID == 0)
                {
                    return false;
                }
                model.USERNAME = ddlZhuanjia.SelectedItem.Text;
                // ISDEL is stored as text: "1" when the box is checked, otherwise "0".
                model.ISDEL = "0";
                if (cbIsLock.Checked)
                {
                    model.ISDEL = "1";
                }



                // A grant matching an existing one is refused, and the caller shows this as the
                // same generic save error.
                if (bll.Exists(model))
                {
                    return false;
                }
                if (bll.Add(model) > 0)
                {

                    // The log line joins the category id and the user text with "||", so category
                    // 12 gives "12||" followed by the chosen user's name.
                    AddAdminLog(MXEnums.ActionEnum.Add.ToString(), "添加收费授权信息:" + model.SFLEID + "||" + model.USERNAME); //记录日志
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        private bool DoEdit(int _id)
        {
            try
            {
                SelraDex.Model.wx_userweixin wx = GetWeiXinCode();

                SelraDex.BLL.YY_SFLXSQ bll = new BLL.YY_SFLXSQ();
                // Loads the stored record and overwrites its fields. A missing record throws on
                // the first assignment, and the catch turns that into false.
                SelraDex.Model.YY_SFLXSQ model = bll.GetModel(_id);
                model.SFLEID =Convert.ToInt32( ddlSsks.SelectedValue.ToString());
                model.USERID = Convert.ToInt32(ddlZhuanjia.SelectedValue.ToString());
                if (model.USERID == 0)
                {
                    return false;
                }

                model.USERNAME = ddlZhuanjia.SelectedItem.Text;

                model.ISDEL = "0";
                if (cbIsLock.Checked)
                {
                    model.ISDEL = "1";
                }



                if (bll.Update(model))
                {
                    AddAdminLog(MXEnums.ActionEnum.Edit.ToString(), "修改收费授权信息:" + model.SFLEID + "||" + model.USERNAME); //记录日志
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
        #endregion



        protected void btnSubmit_Click(object sender, EventArgs e)
        {

            if (action == MXEnums.ActionEnum.Edit.ToString()) //修改类型
            {
                // The right that is checked follows the mode: an edit needs Edit rights and a new
                // grant needs Add rights.
                ChkAdminLevel("weixin_shoufeishouquan", MXEnums.ActionEnum.Edit.ToString()); //检查权限
                if (!DoEdit(id))
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }

                else
                    JscriptMsg("修改收费授权信息成功！", "shoufeishouquan.aspx", "Success");

            }
            else
            {
                ChkAdminLevel("weixin_shoufeishouquan", MXEnums.ActionEnum.Add.ToString()); //检查权限

                if (!DoAdd())
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }

                else
                    JscriptMsg("添加收费授权信息成功！", "shoufeishouquan.aspx", "Success");

            }
        }
    }
}

/*
 * Serves the add/edit form for a department record that belongs to the current WeChat account.
 * Page_Load works out the mode from the query string on every request and refuses an edit whose id
 * is missing or belongs to another account. On first load it fills the parent-department and
 * shift-type lists, then loads the record in edit mode. btnSubmit then calls DoEdit or DoAdd,
 * which copy the form fields into a model and save it through BLL.YY_KSGL.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.Web.UI;

namespace SelraDex.Web.admin.ksgl
{
    public partial class ksgledit : ManagePage
    {
        /// <summary>
        /// Reset to Add for each new page instance, so the mode is decided again from the query
        /// string on every request, postbacks included.
        /// </summary>
        private string action = MXEnums.ActionEnum.Add.ToString();//操作类型
        /// <summary>
        /// Re-read from the query string on every request, so btnSubmit_Click still has the record
        /// id on postback.
        /// </summary>
        private int id = 0;//得到内容ID
        protected void Page_Load(object sender, EventArgs e)
        {
            string _action = MXRequest.GetQueryString("action");
            id = MXRequest.GetQueryInt("id");
            if (!string.IsNullOrEmpty(_action) && _action == MXEnums.ActionEnum.Edit.ToString())//修改
            {
                action = MXEnums.ActionEnum.Edit.ToString();//修改类型
                if (id == 0)
                {
                    JscriptMsg("传输参数不正确！", "back", "Error");
                    return;
                }
                // Checks both that the record exists and that its wid equals the current account's
                // id, so a valid id from another account is rejected with the same message.
                if (!new BLL.YY_KSGL().Exists(id) || new BLL.YY_KSGL().GetModel(id).wid != GetWeiXinCode().id)
                {
                    JscriptMsg("导航不存在或已被删除！", "back", "Error");
                    return;
                }
            }
            // The permission check, list binding and form filling run only on the first load; on
            // postback the controls keep their submitted values.
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_keshiguanli", MXEnums.ActionEnum.View.ToString()); //检查权限
                // TreeBind must run before ShowInfo so that the SelectedValue assignments in
                // ShowInfo find matching list items.
                TreeBind(MXEnums.NavigationEnum.Channel.ToString());

                if (action == MXEnums.ActionEnum.Edit.ToString())
                {
                    ShowInfo(id);
                }
                else
                {
                    // In add mode, an id in the query string preselects that department as the
                    // parent of the new one.
                    if (id > 0)
                    {
                        ddlParentId.SelectedValue = id.ToString();
                    }
                }
            }
        }

        #region 绑定科室子菜单控件=================================
        /// <summary>
        /// Fills ddlParentId with the account's departments, indented by class_layer, and fills
        /// ddlBancileixing with all shift types; the nav_type argument is not read in the body.
        /// </summary>
        private void TreeBind(string nav_type)
        {
            //取得网站编号
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            BLL.YY_KSGL bll = new BLL.YY_KSGL();
            DataTable dt = bll.GetList(model.id, 0);
            ddlParentId.Items.Clear();
            // Value "0" is the top-level choice, and DoAdd stores it as parentid 0.
            ddlParentId.Items.Add(new ListItem("无父级导航", "0"));
            foreach (DataRow dr in dt.Rows)
            {
                string _id = dr["id"].ToString();
                int _parentId = int.Parse(dr["class_layer"].ToString());
                string _ksmc = dr["ksmc"].ToString().Trim();
                // Layer-1 rows are listed as is; deeper rows get a "├ " prefix after (layer − 1)
                // full-width spaces, so a layer-3 "内科" shows as two full-width spaces followed by
                // "├ 内科".
                if (_parentId == 1)
                {
                    ddlParentId.Items.Add(new ListItem(_ksmc, _id));
                }
                else
                {
                    _ksmc = "├ " + _ksmc;
                    _ksmc = Utils.StringOfChar((_parentId - 1), "　") + _ksmc;
                    ddlParentId.Items.Add(new ListItem(_ksmc, _id));

                }
            }
            //绑定班次信息
            SelraDex.BLL.YY_BANCILEIXING banciLeixing = new SelraDex.BLL.YY_BANCILEIXING();
            DataTable blist = banciLeixing.GetList("").Tables[0];
            ddlBancileixing.Items.Clear();
            // Placeholder entry with an empty value, listed ahead of the real shift types.
            ddlBancileixing.Items.Add(new ListItem("请选择类别...", ""));
            foreach (DataRow dr in blist.Rows)
            {
                string _id = dr["LeixingId"].ToString();
                string _parentId = dr["LeixingName"].ToString().Trim();
                ddlBancileixing.Items.Add(new ListItem(_parentId, _id));
            }
            #endregion
        }

        #region 赋值操作=================================
        /// <summary>
        /// Copies a stored record into the form, and locks the parent and the name so that an edit
        /// cannot move or rename the department.
        /// </summary>
        private void ShowInfo(int _id)
        {
            BLL.YY_KSGL bll = new BLL.YY_KSGL();

            Model.YY_KSGL model = bll.GetModel(_id);
            ddlParentId.SelectedValue = model.parentid.ToString();//上级导航
            txtSortId.Text = model.sort_id.ToString();//排序
            // Only "1" ticks the box; any other isdel value leaves it at its unticked default.
            if (model.isdel == "1")
            {
                cbIsLock.Checked = true;//是否不可用
            }
            txtksmc.Text = model.ksmc;//科室名称
            ddlParentId.Enabled = false;
            txtksmc.ReadOnly = true;
            //科室其他信息
            ddlBancileixing.SelectedValue = model.bclx;//班次信息
            txtkslogo.Text = model.kslogo;//科室LOGO
            txtkslogo1.Text = model.kslogo1;
            txtkslogo2.Text = model.kslogo2;

            txtkscontent.Value = model.kscontent;

            txtkswz.Text = model.kswz;
        }
        #endregion

        #region 增加操作=================================
        /// <summary>
        /// Returns true only when bll.Add returns a value above zero. Any exception, such as
        /// int.Parse failing on a non-numeric sort number, is caught and returns false, so the user
        /// sees the generic save error.
        /// </summary>
        private bool DoAdd()
        {
            try
            {
                SelraDex.Model.wx_userweixin model = GetWeiXinCode();
                Model.YY_KSGL model1 = new Model.YY_KSGL();
                BLL.YY_KSGL bll = new BLL.YY_KSGL();

                //科目名称
                model1.wid = model.id;
                model1.ksmc = txtksmc.Text.Trim();
                model1.kslogo = txtkslogo.Text.Trim();
                model1.kslogo1 = txtkslogo1.Text.Trim();
                model1.kslogo2 = txtkslogo2.Text.Trim();
                model1.kscontent = txtkscontent.Value;
                model1.kswz = txtkswz.Text;
                model1.bclx = ddlBancileixing.SelectedValue.ToString(); ;
                model1.sort_id = int.Parse(txtSortId.Text.Trim());
                // The checkbox maps to isdel: ticked gives "1" and unticked gives "0".
                model1.isdel = "0";
                if (cbIsLock.Checked)
                {
                    model1.isdel = "1";
                }
                model1.parentid = int.Parse(ddlParentId.SelectedValue);
                if (bll.Add(model1) > 0)
                {
                    AddAdminLog(MXEnums.ActionEnum.Add.ToString(), "添加科室信息:" + model1.ksmc);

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

        #region 修改操作=================================
        /// <summary>
        /// Starts from the stored record rather than a new model, so fields the form does not show
        /// keep their saved values. It returns false on an exception or when Update fails.
        /// </summary>
        private bool DoEdit(int _id)
        {
            try
            {
                SelraDex.Model.wx_userweixin model = GetWeiXinCode();
                //修改导航
                BLL.YY_KSGL bll = new BLL.YY_KSGL();
                Model.YY_KSGL model1 = bll.GetModel(_id);
                //科室名称
                model1.wid = model.id;
                model1.ksmc = txtksmc.Text.Trim();
                model1.kslogo = txtkslogo.Text.Trim();
                model1.kslogo1 = txtkslogo1.Text.Trim();
                model1.kslogo2 = txtkslogo2.Text.Trim();
                model1.kscontent = txtkscontent.Value;
                model1.kswz = txtkswz.Text.Trim();
                model1.bclx = ddlBancileixing.SelectedValue.ToString(); ;
                model1.sort_id = int.Parse(txtSortId.Text.Trim());
                model1.isdel = "0";
                if (cbIsLock.Checked)
                {
                    model1.isdel = "1";
                }
                int parentid = int.Parse(ddlParentId.SelectedValue);
                // The parent is changed only when the chosen parent is not the record itself, so a
                // department can never become its own parent.
                if (parentid != model1.id)
                {
                    model1.parentid = parentid;
                }
                if (bll.Update(model1))
                {
                    AddAdminLog(MXEnums.ActionEnum.Edit.ToString(), "修改科室信息:" + model1.ksmc);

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

        #region 提交前事件=================================
        /// <summary>
        /// Checks the Edit or Add permission that matches the mode before saving. On success it
        /// goes back to ksgl.aspx and calls parent.loadMenuTree to refresh the menu tree.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (action == MXEnums.ActionEnum.Edit.ToString()) //修改
            {
                ChkAdminLevel("weixin_keshiguanli", MXEnums.ActionEnum.Edit.ToString()); //检查权限

                if (!DoEdit(id))
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }
                else
                    JscriptMsg("修改导航菜单成功！", "ksgl.aspx", "Success", "parent.loadMenuTree");
            }
            else //添加
            {
                ChkAdminLevel("weixin_keshiguanli", MXEnums.ActionEnum.Add.ToString()); //检查权限
                if (!DoAdd())
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }
                else
                    JscriptMsg("添加导航菜单成功！", "ksgl.aspx", "Success", "parent.loadMenuTree");
            }
        }

        #endregion
    }
}

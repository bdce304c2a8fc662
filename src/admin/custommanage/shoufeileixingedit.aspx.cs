/*
 * Add and edit form for YY_SFLX records, which form a tree through PARENTID and CLASS_LAYER. On
 * every request, Page_Load reads the action and SFLXID from the query string; in Edit mode it
 * stops with an error if the id is zero or the record does not exist. On the first load it checks
 * View permission, fills the parent dropdown as an indented tree, and then either shows the record
 * or preselects the id as the parent. Submit checks Add or Edit permission before saving. DoAdd
 * and DoEdit each return false if an exception is thrown.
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
    public partial class shoufeileixingedit : SelraDex.Web.UI.ManagePage
    {
        /// <summary>
        /// Starts as Add and is switched to Edit by Page_Load on every request, postbacks included,
        /// so btnSubmit_Click sees the right mode.
        /// </summary>
        private string action = MXEnums.ActionEnum.Add.ToString();
        private int id = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            string action = MXRequest.GetQueryString("action");
            // In Edit mode this is the record being edited. In Add mode a value above zero is only
            // used to preselect the parent in the dropdown.
            id = MXRequest.GetQueryInt("SFLXID");
            // These checks run on every request, before any binding or saving, so a postback for a
            // deleted record is also stopped.
            if (!string.IsNullOrEmpty(action) && action == MXEnums.ActionEnum.Edit.ToString())
            {
                this.action = MXEnums.ActionEnum.Edit.ToString(); //修改类型
                if (id == 0)
                {
                    JscriptMsg("传输参数不正确！", "back", "Error");
                    return;
                }
                SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();
                if (!bll.Exists(id))
                {
                    JscriptMsg("导航不存在或已被删除！", "back", "Error");
                    return;
                }
            }
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_zhifuleixing", MXEnums.ActionEnum.View.ToString());
                TreeBind(MXEnums.NavigationEnum.System.ToString());
                if (action == MXEnums.ActionEnum.Edit.ToString())
                {
                    this.ShowInfo(id);
                }
                else
                {
                    if (id > 0)
                        this.ddlParentId.SelectedValue = id.ToString();
                }
            }
        }

        /// <summary>
        /// Fills the dropdown with a root entry whose value is "0", followed by every row of
        /// GetList2(0) in the order returned. Layer-1 rows are shown as plain names. Deeper rows
        /// get "├ " plus (layer − 1) full-width spaces. For example, a layer-3 row shows as two
        /// full-width spaces, then "├ ", then the name.
        /// </summary>
        private void TreeBind(string nav_type)
        {
            SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
            SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();
            DataTable dt = bll.GetList2(0);
            ddlParentId.Items.Clear();
            ddlParentId.Items.Add(new ListItem("无父级导航", "0"));
            foreach (DataRow dr in dt.Rows)
            {
                string _id = dr["SFLXID"].ToString();
                int _classlayer = int.Parse(dr["CLASS_LAYER"].ToString());
                string _name = dr["SFLXNAME"].ToString().Trim();
                if (_classlayer == 1)
                {
                    ddlParentId.Items.Add(new ListItem(_name, _id));
                }
                else
                {
                    _name = "├ " + _name;
                    _name = Utils.StringOfChar((_classlayer - 1), "　") + _name;
                    ddlParentId.Items.Add(new ListItem(_name, _id));
                }
            }
        }

        

        #region 赋值操作=================================
        private void ShowInfo(int _id)
        {
            SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();
            SelraDex.Model.YY_SFLX model = bll.GetModel(_id);
            ddlParentId.SelectedValue = model.PARENTID.ToString();
            txtSortId.Text = model.SORT_ID.ToString();
            // ISDEL "1" ticks the lock box; any other value leaves it unticked.
            if (model.ISDEL=="1")
            {
                cbIsLock.Checked = true;
            }
            txtksmc.Text = model.SFLXNAME;
            // In Edit mode the parent and the name are locked in the UI. DoEdit still writes both
            // back from the controls.
            this.ddlParentId.Enabled = false;
            this.txtksmc.ReadOnly = true;
            this.txtkswz.Text=model.REMARK;
        }
        #endregion

        #region 增/改操作=================================
        /// <summary>
        /// int.Parse on the sort box throws on empty or non-numeric text, and the catch turns that
        /// into false. The value returned by Add is used below as the new record's SFLXID.
        /// </summary>
        private bool DoAdd()
        {
            try
            {
                SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
                SelraDex.Model.YY_SFLX model = new SelraDex.Model.YY_SFLX();
                SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();
                model.SFLXNAME = txtksmc.Text.Trim();
                model.REMARK = txtkswz.Text;
                model.SORT_ID = int.Parse(txtSortId.Text.Trim());
                model.ISDEL = "0";//默认有效
                if (this.cbIsLock.Checked)
                {
                    model.ISDEL = "1";
                }
                model.PARENTID = int.Parse(ddlParentId.SelectedValue);
                int result=bll.Add(model);
                if (result > 0)
                {
                    ////更新新增节点的类型层次
                    int _class_layer = 1;//层次等级
                    // A root record keeps layer 1. Under a parent, the new layer is the parent's
                    // layer plus one; for example, a parent at layer 2 gives 3. If the parent is
                    // not in the list, the layer falls back to 2.
                    if (model.PARENTID > 0)
                    {
                        DataRow[] drs = bll.GetList2(0).Select("SFLXID=" + model.PARENTID);
                        _class_layer = drs.Length > 0 ? int.Parse(drs[0]["CLASS_LAYER"].ToString()) + 1 : 2;
                    }
                    // CLASS_LAYER is written in a separate statement after the insert, keyed by
                    // the id that Add returned.
                    string sqlup = "update YY_SFLX set CLASS_LAYER='" + _class_layer + "' where SFLXID='" + result + "'";
                    DbHelperSQL.ExecuteSql(sqlup);
                    //添加管理日志
                    AddAdminLog(MXEnums.ActionEnum.Add.ToString(), "添加收费类型:" + model.SFLXNAME);
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Reloads the record, applies the form values and saves it, writing a log entry on
        /// success. CLASS_LAYER is left as stored, even when the parent changes.
        /// </summary>
        private bool DoEdit(int _id)
        {
            try
            {
                SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
                SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();
                SelraDex.Model.YY_SFLX model = bll.GetModel(_id);
                model.SFLXNAME = txtksmc.Text.Trim();
                model.REMARK = txtkswz.Text.Trim();
                model.SORT_ID = int.Parse(txtSortId.Text.Trim());
                model.ISDEL = "0";
                if (this.cbIsLock.Checked)
                {
                    model.ISDEL = "1";
                }
                int new_parentid = int.Parse(ddlParentId.SelectedValue);
                // A record is never made its own parent. Choosing itself leaves PARENTID
                // unchanged.
                if (new_parentid != model.SFLXID)
                {
                    model.PARENTID = new_parentid;
                }
                if (bll.Update(model))
                {
                    //添加日志
                    AddAdminLog( MXEnums.ActionEnum.Edit.ToString(), "修改收费类型:" + model.SFLXNAME);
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

        /// <summary>
        /// Permission is checked for the specific action before saving. On success, the redirect
        /// goes to shoufeileixinglist.aspx and passes "parent.loadMenuTree" as JscriptMsg's fourth
        /// argument.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (action == MXEnums.ActionEnum.Edit.ToString())//修改
            {
                ChkAdminLevel("weixin_zhifuleixing", MXEnums.ActionEnum.Edit.ToString());
                if (!DoEdit(id))
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                    return;
                }
                else
                {
                    JscriptMsg("修改收费类型成功！", "shoufeileixinglist.aspx", "Success", "parent.loadMenuTree");
                    return;
                }
            }
            else //添加
            {
                ChkAdminLevel("weixin_zhifuleixing", MXEnums.ActionEnum.Add.ToString());
                if (!DoAdd())
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                    return;
                }
                else
                {
                    JscriptMsg("添加收费类型成功！", "shoufeileixinglist.aspx", "Success", "parent.loadMenuTree");
                    return;
                }
            }
        }
    }
}

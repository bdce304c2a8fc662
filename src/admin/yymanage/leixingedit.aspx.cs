/*
 * An admin page that creates or updates one shift-type record holding a name, a remark and an
 * Isdel flag driven by a checkbox. Page_Load reads the mode and record id from the query string on
 * every request and stores them in the action and id fields, which btnSubmit_Click later reads. On
 * the first load in edit mode, ShowInfo fills the form from the stored record. On submit, the
 * handler checks the permission for the chosen action, runs DoAdd or DoEdit, and reports the
 * outcome through JscriptMsg, which sends the user to leixinglist.aspx on success.
 */
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.WeiXinComm;
using System;
using System.Web.UI.WebControls;
using wx_userweixin = SelraDex.Model.wx_userweixin;

namespace SelraDex.Web.admin.yymanage
{
    public partial class leixingedit : UI.ManagePage
    {
        /// <summary>
        /// 增删改类型
        /// </summary>
        private string action = MXEnums.ActionEnum.Add.ToString();
        /// <summary>
        /// Record id from the LeixingId query value; in edit mode a value of 0 is rejected as a bad
        /// parameter.
        /// </summary>
        private int id = 0;

        /// <summary>
        /// This runs on postbacks too, so action and id are restored before btnSubmit_Click reads
        /// them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string _action = MXRequest.GetQueryString("action");
            id= MXRequest.GetQueryInt("LeixingId");
            // Any action other than Edit, including a missing one, leaves the page in add mode.
            if (!string.IsNullOrEmpty(_action) && _action == MXEnums.ActionEnum.Edit.ToString())
            {
                this.action = MXEnums.ActionEnum.Edit.ToString(); //修改类型
                if (id == 0)
                {
                    JscriptMsg("传输参数不正确！", "back", "Error");
                    return;
                }
                // In edit mode the id must refer to an existing row before the page goes on.
                if (!new BLL.YY_BANCILEIXING().Exists(id))
                {
                    JscriptMsg("导航不存在或已被删除！", "back", "Error");
                    return;
                }
            }
            // The form is filled only on the first request, so a postback does not overwrite the
            // values the user has just typed.
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_bancileixing", MXEnums.ActionEnum.View.ToString()); //检查权限
                if (action == MXEnums.ActionEnum.Edit.ToString())
                {
                    this.ShowInfo(this.id);
                }
            }
        }
        #region 赋值操作=================================

        /// <summary>
        /// Isdel "1" ticks cbIsLock; any other value leaves the checkbox in its default state.
        /// </summary>
        private void ShowInfo(int _id)
        {
            BLL.YY_BANCILEIXING bll = new BLL.YY_BANCILEIXING();
            Model.YY_BANCILEIXING model = bll.GetModel(_id);
            if (model.Isdel == "1") {
                cbIsLock.Checked = true;
            }
            this.txtksmc.Text = model.LeixingName;
            this.txtkswz.Text = model.Remark;
        }
        #endregion

        #region 增删改操作类=================================

        /// <summary>
        /// 增加一条数据
        /// </summary>
        private bool DoAdd()
        {
            // A new model is built from the form, with Isdel "0" unless the checkbox is ticked. A
            // log entry is written and true returned only when bll.Add succeeds; a failed insert
            // or any exception returns false, and the caller then shows its generic save error.
            try
            {
                wx_userweixin wu = GetWeiXinCode();
                Model.YY_BANCILEIXING model = new Model.YY_BANCILEIXING();
                BLL.YY_BANCILEIXING bll = new BLL.YY_BANCILEIXING();
                model.LeixingName = txtksmc.Text.Trim();
                model.Remark = txtkswz.Text;
                model.Isdel = "0";
                if (cbIsLock.Checked)
                {
                    model.Isdel = "1";
                }
                if (bll.Add(model))
                {
                    AddAdminLog(MXEnums.ActionEnum.Add.ToString(), "添加班次信息:" + model.LeixingName);
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 修改一条数据
        /// </summary>
        private bool DoEdit(int _id)
        {
            // The existing row is loaded first, so fields the form does not show keep their stored
            // values, and only name, remark and Isdel are overwritten before bll.Update. Any
            // exception returns false.
            try
            {
                wx_userweixin wu = GetWeiXinCode();
                BLL.YY_BANCILEIXING bll = new BLL.YY_BANCILEIXING();
                Model.YY_BANCILEIXING model = bll.GetModel(_id);
                model.LeixingName = txtksmc.Text.Trim();
                model.Remark = txtkswz.Text.Trim();
                model.Isdel = "0";
                if (cbIsLock.Checked)
                {
                    model.Isdel = "1";
                }
                if (bll.Update(model))
                {
                    AddAdminLog(MXEnums.ActionEnum.Add.ToString(), "添加班次信息:" + model.LeixingName);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Each branch checks the permission for its own action before saving. A false result shows
        /// an error and stays on the page; success redirects to the list and passes
        /// parent.loadMenuTree to JscriptMsg.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (action == MXEnums.ActionEnum.Edit.ToString())
            {
                this.ChkAdminLevel("weixin_bancileixing", MXEnums.ActionEnum.Edit.ToString()); //检查权限
                if (!DoEdit(id))
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                    return;
                }

                JscriptMsg("修改班次类型成功！", "leixinglist.aspx", "Success", "parent.loadMenuTree");
            }
            else
            {
                this.ChkAdminLevel("weixin_bancileixing", MXEnums.ActionEnum.Add.ToString()); //检查权限
                if (!DoAdd())
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                    return;
                }

                JscriptMsg("添加班次类型成功！", "leixinglist.aspx", "Success", "parent.loadMenuTree");
            }
        }    
    }
}

/*
 * Add-and-edit form for one department schedule entry, which pairs a department chosen in ddlSsks
 * with a value from ddlRiqi under the current WeChat account. Page_Load picks the mode from the
 * action query value. In edit mode it stops at once on a zero id or on a record that is missing or
 * belongs to another account. On first load it checks view rights, fills the department list and,
 * when editing, selects the stored values. btnSubmit_Click checks add or edit rights, calls DoAdd
 * or DoEdit, and reports the result with JscriptMsg. Both methods return false on any failure.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using System.Web.UI.WebControls;

namespace SelraDex.Web.admin.yymanage
{
    public partial class kspbbedit : SelraDex.Web.UI.ManagePage
    {
        /// <summary>
        /// Starts as Add on every request; only Page_Load switches it to Edit, and it does so
        /// before btnSubmit_Click reads it during a postback.
        /// </summary>
        string action = SelraDex.Common.MXEnums.ActionEnum.Add.ToString(); //操作类型
        int id = 0; //ID
        protected int keshi_id;

        protected void Page_Load(object sender, EventArgs e)
        {
            //操作类型检测
            string ActionEnum = SelraDex.Common.MXRequest.GetQueryString("action");
            id = SelraDex.Common.MXRequest.GetQueryInt("id");

            // This check sits outside the IsPostBack test, so a submit in edit mode is validated
            // again before DoEdit runs.
            if (!string.IsNullOrEmpty(ActionEnum) && ActionEnum == SelraDex.Common.MXEnums.ActionEnum.Edit.ToString())
            {
                this.action = SelraDex.Common.MXEnums.ActionEnum.Edit.ToString();//修改类型
                if (id == 0)
                {
                    JscriptMsg("传输参数不正确！", "back", "Error");
                    return;
                }
                // Because of the short-circuit, GetModel runs only after Exists succeeds. The wid
                // comparison keeps one account from opening another account's schedule record.
                if (!new SelraDex.BLL.YY_KSPBB().Exists(id) || new SelraDex.BLL.YY_KSPBB().GetModel(id).wid != GetWeiXinCode().id)
                {
                    JscriptMsg("排班信息不存在或已被删除！", "back", "Error");
                    return;
                }
            }
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_keshipaiban", SelraDex.Common.MXEnums.ActionEnum.View.ToString()); //检查权限

                // This must run before ShowInfo, because setting SelectedValue on ddlSsks needs
                // the stored department id to be an item already in the list.
                TreeBind(SelraDex.Common.MXEnums.NavigationEnum.NewsClass.ToString());//绑定科室列表

                if (action == SelraDex.Common.MXEnums.ActionEnum.Edit.ToString()) //修改
                {
                    ShowInfo(id);
                }
            }
        }

        //绑定科室下拉框
        private void TreeBind(string nav_type)
        {
            SelraDex.Model.wx_userweixin user = GetWeiXinCode();
            SelraDex.BLL.YY_KSGL bll = new SelraDex.BLL.YY_KSGL();
            DataTable dt = bll.GetList(user.id, 0);
            ddlSsks.Items.Clear();
            // The placeholder has value "0", so a submit without a choice parses to department id
            // 0.
            ddlSsks.Items.Add(new ListItem("请先选择科室", "0"));
            foreach (DataRow dr in dt.Rows)
            {
                string id = dr["id"].ToString();
                int ClassLayer = int.Parse(dr["class_layer"].ToString());
                string Title = dr["ksmc"].ToString().Trim();
                // Top-layer departments are added unchanged; deeper layers get "├ " plus padding
                // that StringOfChar builds from ClassLayer - 1 full-width spaces, so a layer-3
                // entry is shifted two steps further in than a layer-2 one would be.
                if (ClassLayer == 1)
                {
                    ddlSsks.Items.Add(new ListItem(Title, id));
                }
                else
                {
                    Title = "├ " + Title;
                    Title = SelraDex.Common.Utils.StringOfChar(ClassLayer - 1, "　") + Title;
                    ddlSsks.Items.Add(new ListItem(Title, id));
                }
            }

        }
        protected void ddlSsks_OnSelectedIndexChanged(object sender, EventArgs e)
        {

        }
        #region 赋值操作=================================
        /// <summary>
        /// 绑定值
        /// </summary>
        private void ShowInfo(int _id)
        {
            SelraDex.BLL.YY_KSPBB bll = new SelraDex.BLL.YY_KSPBB();
            SelraDex.Model.YY_KSPBB model = bll.GetModel(_id);
            // Both SelectedValue assignments need matching list items; a stored value that is not
            // in the list makes the assignment throw.
            ddlSsks.SelectedValue = model.keshiid.ToString();
            ddlRiqi.SelectedValue = model.riqi.ToString();


        }
        #endregion

        #region 增删改操作==========================
        /// <summary>
        /// 增加一条数据
        /// </summary>
        private bool DoAdd()
        {
            try
            {
                SelraDex.Model.wx_userweixin userm = GetWeiXinCode();
                int wid = userm.id;

                SelraDex.Model.YY_KSPBB model = new SelraDex.Model.YY_KSPBB();
                SelraDex.BLL.YY_KSPBB bll = new SelraDex.BLL.YY_KSPBB();
                model.wid = wid;
                // The dropdown values are parsed as integers, and the placeholder's "0" passes the
                // parse.
                model.keshiid = Convert.ToInt32(ddlSsks.SelectedValue.ToString());
                model.riqi = Convert.ToInt32(ddlRiqi.SelectedValue.ToString());

                model.add_time = DateTime.Now.ToString();


                // A duplicate found by Exists(model) returns false, which btnSubmit_Click reports
                // with the same message it uses for any other failure.
                if (bll.Exists(model))
                {
                    return false;
                }
                else
                {
                    if (bll.Add(model))
                    {
                        AddAdminLog(SelraDex.Common.MXEnums.ActionEnum.Add.ToString(), "添加排班信息信息:" + model.keshiid + model.riqi);//记录日志
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed parse, is traced and turns into a false result
                // instead of an error page.
                System.Diagnostics.Trace.TraceError(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// 修改一条数据
        /// </summary>		
        private bool DoEdit(int _id)
        {
            try
            {
                SelraDex.Model.wx_userweixin userm = GetWeiXinCode();
                int wid = userm.id;

                SelraDex.BLL.YY_KSPBB bll = new SelraDex.BLL.YY_KSPBB();
                // The stored record is loaded and four fields are overwritten. wid is set again
                // from the current account, and add_time is refreshed on every edit.
                SelraDex.Model.YY_KSPBB model = bll.GetModel(_id);
                model.wid = wid;
                model.keshiid = Convert.ToInt32(ddlSsks.SelectedValue.ToString());
                model.riqi = Convert.ToInt32(ddlRiqi.SelectedValue.ToString());
                model.add_time = DateTime.Now.ToString();


                if (bll.Update(model))
                {
                    AddAdminLog(SelraDex.Common.MXEnums.ActionEnum.Edit.ToString(), "修改排班信息信息:" + model.keshiid + model.riqi);//记录日志
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A missing record makes model null; the resulting exception is caught here, so
                // DoEdit returns false.
                System.Diagnostics.Trace.TraceError(ex.ToString());
            }

            return false;
        }
        #endregion

        /// <summary>
        /// 保存排班信息
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // The rights check is repeated on submit with the action matching the mode, separate
            // from the view check done on first load.
            if (action == SelraDex.Common.MXEnums.ActionEnum.Edit.ToString()) //修改
            {
                ChkAdminLevel("weixin_keshipaiban", SelraDex.Common.MXEnums.ActionEnum.Edit.ToString());//检查权限
                if (!DoEdit(id))
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                    return;
                }
                JscriptMsg("修改专家信息成功！", "", "Success");
            }
            else //添加
            {
                ChkAdminLevel("weixin_keshipaiban", SelraDex.Common.MXEnums.ActionEnum.Add.ToString());//检查权限
                if (!DoAdd())
                {
                    JscriptMsg("排班信息已经存在或者发生其他错误！", "", "Error");
                    return;
                }
                JscriptMsg("添加专家信息成功！", "", "Success");
            }
        }
    }
}

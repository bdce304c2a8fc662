/*
 * Adds or edits an expert duty-roster record for the WeChat account returned by GetWeiXinCode,
 * using three dropdowns for department, day and expert. Page_Load works out the mode from the
 * action and id query values on every request. On first load it checks the view right, fills the
 * department and expert lists, and loads the record when editing. Choosing a department rebinds
 * the expert list through TreeBind2. On submit, btnSubmit_Click checks the add or edit right and
 * calls DoAdd or DoEdit, which read the dropdowns back into a YY_ZJPBB model and report the
 * outcome with JscriptMsg.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Model;

namespace SelraDex.Web.admin.zjpb
{
    public class zjpbbedit : SelraDex.Web.UI.ManagePage
    {
        /// <summary>
        /// Each new page instance starts in Add mode. Page_Load runs before the click handler and
        /// switches this to Edit from the query string, so btnSubmit_Click also picks the right
        /// branch on postback.
        /// </summary>
        private string action = MXEnums.ActionEnum.Add.ToString(); //操作类型
        private int id = 0;

        protected int keshi_id = 0;

        protected HtmlForm form1;
        protected DropDownList ddlSsks;
        protected DropDownList ddlRiqi;
        protected DropDownList ddlZhuanjia;
        protected Button btnSubmit;

        protected void Page_Load(object sender, EventArgs e)
        {
            string _action = MXRequest.GetQueryString("action");
            id = MXRequest.GetQueryInt("id");

            // Edit mode needs a nonzero id for a record owned by the current account. A record
            // whose wid differs from GetWeiXinCode().id is reported as missing rather than shown.
            if (!(string.IsNullOrEmpty(_action)) && _action == MXEnums.ActionEnum.Edit.ToString())
            {
                this.action = MXEnums.ActionEnum.Edit.ToString(); //修改类型
                if (id == 0)
                {
                    JscriptMsg("传输参数不正确！", "back", "Error");
                    return;
                }
                if (!new BLL.YY_ZJPBB().Exists(id) || new BLL.YY_ZJPBB().GetModel(id).wid != GetWeiXinCode().id)
                {
                    JscriptMsg("排班信息不存在或已被删除！", "back", "Error");
                    return;
                }
            }

            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixn_zhuanjiapaiban", MXEnums.ActionEnum.View.ToString()); //检查权限
                TreeBind(MXEnums.NavigationEnum.WS.ToString());
                // Passing 0 fills the expert list before any department is chosen. The same call
                // happens when the placeholder department, whose value is "0", is picked again.
                TreeBind2(0);
                if (action == MXEnums.ActionEnum.Edit.ToString())
                {
                    ShowInfo(id);
                }
            }
        }

        #region 绑定树型菜单================================
        private void TreeBind(string nav_type)
        {
            Model.wx_userweixin entBindWx = GetWeiXinCode();
            BLL.YY_KSGL bllwx = new BLL.YY_KSGL();
            DataTable dt = bllwx.GetList(entBindWx.id, 0);
            this.ddlSsks.Items.Clear();
            this.ddlSsks.Items.Add(new ListItem("请先选择科室", "0"));
            foreach (DataRow dr in dt.Rows)
            {
                string _id = dr["id"].ToString();
                // class_layer sets the indent. Layer 1 items are added as they are. Deeper ones
                // get "├ " plus a prefix built from layer minus one full-width spaces, so a
                // layer-3 item passes a count of 2.
                int ClassLayer = int.Parse(dr["class_layer"].ToString());
                string Name = dr["ksmc"].ToString().Trim();
                if (ClassLayer == 1)
                {
                    this.ddlSsks.Items.Add(new ListItem(Name, _id));
                }
                else
                {
                    Name = "├ " + Name;
                    Name = Utils.StringOfChar((ClassLayer - 1), "　") + Name;
                    this.ddlSsks.Items.Add(new ListItem(Name, _id));
                }
            }
        }

        protected void ddlSsks_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            this.TreeBind2(Convert.ToInt32(this.ddlSsks.SelectedValue.ToString()));
        }

        private void TreeBind2(int nav_type)
        {
            Model.wx_userweixin entBindWx = GetWeiXinCode();
            BLL.YY_Person bllwx = new BLL.YY_Person();
            DataTable dt = bllwx.GetList(entBindWx.id,nav_type);
            this.ddlZhuanjia.Items.Clear();
            this.ddlZhuanjia.Items.Add(new ListItem("请先选择专家", "0"));
            foreach (DataRow dr in dt.Rows)
            {
                string _id = dr["id"].ToString();
                string _name = dr["zjname"].ToString().Trim();
                this.ddlZhuanjia.Items.Add(new ListItem(_name, _id));
            }

        }
        #endregion

        #region 赋值操作=================================
        private void ShowInfo(int _id)
        {
            BLL.YY_ZJPBB bll = new BLL.YY_ZJPBB();
            SelraDex.Model.YY_ZJPBB model = bll.GetModel(_id);
            this.ddlSsks.SelectedValue = model.keshiid.ToString();
            this.ddlRiqi.SelectedValue = model.riqi.ToString();
            // The expert list is rebound for the stored department before its expert is selected.
            // TreeBind2 clears the items, and ASP.NET rejects a SelectedValue that is not among
            // the current items.
            this.TreeBind2(model.keshiid);
            this.ddlZhuanjia.SelectedValue = model.zhuanjiaid.ToString();
        }
        #endregion

        #region 增、改操作================================
        /// <summary>
        /// 添加操作
        /// </summary>
        private bool DoAdd()
        {
            try
            {
                Model.wx_userweixin entBindWx = GetWeiXinCode();
                Model.YY_ZJPBB model = new SelraDex.Model.YY_ZJPBB();
                BLL.YY_ZJPBB bll = new BLL.YY_ZJPBB();

                model.wid = entBindWx.id;
                model.keshiid = Convert.ToInt32(this.ddlSsks.SelectedValue.ToString());
                model.riqi = Convert.ToInt32(this.ddlRiqi.SelectedValue.ToString());
                model.zhuanjiaid = Convert.ToInt32(this.ddlZhuanjia.SelectedValue.ToString());
                model.add_time = DateTime.Now.ToString();
                // A matching schedule already in the store counts as a failure. The user then sees
                // the same generic save error as for a failed insert or an exception.
                if (bll.Exists(model))
                {
                    return false;
                }
                if (bll.Add(model))
                {
                    // The log joins the three ids with no separator, so department 5, day 3 and
                    // expert 12 are written as 5312.
                    AddAdminLog(MXEnums.ActionEnum.Add.ToString(), "添加排班信息信息:" + model.keshiid + model.riqi + model.zhuanjiaid); //记录日志
                    return true;
                }
            }
            catch (Exception ex)
            { System.Diagnostics.Trace.TraceError(ex.ToString()); }
            return false;
        }


        /// <summary>
        /// 修改操作
        /// </summary>
        private bool DoEdit(int _id)
        {
            try
            {
                Model.wx_userweixin entBindWx = GetWeiXinCode();
                BLL.YY_ZJPBB bll = new BLL.YY_ZJPBB();
                // Edits start from the stored row and then overwrite the owner, all three choices
                // and add_time. Unlike DoAdd, this method makes no Exists check.
                SelraDex.Model.YY_ZJPBB model = bll.GetModel(_id);

                model.wid = entBindWx.id;
                model.keshiid = Convert.ToInt32(this.ddlSsks.SelectedValue.ToString());
                model.riqi = Convert.ToInt32(this.ddlRiqi.SelectedValue.ToString());
                model.zhuanjiaid = Convert.ToInt32(this.ddlZhuanjia.SelectedValue.ToString());
                model.add_time = DateTime.Now.ToString();

                if (bll.Update(model))
                {
                    AddAdminLog(MXEnums.ActionEnum.Edit.ToString(), "修改排班信息信息:" + model.keshiid + model.riqi + model.zhuanjiaid); //记录日志
                    return true;
                }
            }
            catch (Exception ex)
            { System.Diagnostics.Trace.TraceError(ex.ToString()); }
            return false;
        }

        #endregion

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Each branch checks its own right before writing. A failed save stops after the error
            // message.
            if (action == MXEnums.ActionEnum.Edit.ToString()) //修改
            {
                ChkAdminLevel("weixn_zhuanjiapaiban", MXEnums.ActionEnum.Edit.ToString()); //检查权限
                if (!DoEdit(id))
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                    return;
                }
                else
                {
                    JscriptMsg("修改专家信息成功！", "", "Success");
                }
            }
            else //添加
            {
                ChkAdminLevel("weixn_zhuanjiapaiban", MXEnums.ActionEnum.Add.ToString()); //检查权限
                if (!DoAdd())
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                    return;
                }
                else
                {
                    JscriptMsg("添加专家信息成功！", "", "Success");
                }
            }
        }

    }
}

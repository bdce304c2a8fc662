/*
 * Page_Load works out id on every request, postbacks included, so btnSubmit_Click knows whether it
 * adds (id 0) or edits; the form itself is filled only on the first load. The save path checks Add
 * or Edit permission, validates the name and type, saves through BLL.YY_BANCI, logs the action,
 * then sends the browser back to bancilist.aspx.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using SelraDex.Common;

namespace SelraDex.Web.admin.yymanage
{
    /// <summary>
    /// 添加（?LeixingId 预选类型）或修改（?action=Edit&amp;BANCIID）一个班次，存后回班次列表
    /// </summary>
    public class banciedit : UI.ManagePage
    {
        protected TextBox txtBanciName;
        protected DropDownList ddlLeixing;
        private int id;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Non-zero only when action equals ActionEnum.Edit's name. For example,
            // ?action=Edit&BANCIID=7 gives 7, while ?BANCIID=7 alone gives 0 and the save adds a
            // new shift.
            id = MXRequest.GetQueryString("action") == MXEnums.ActionEnum.Edit.ToString() ? MXRequest.GetQueryInt("BANCIID") : 0;
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_banciguanli", MXEnums.ActionEnum.View.ToString());
                // The "0" value is the placeholder that the submit check rejects.
                ddlLeixing.Items.Add(new ListItem("请选择类型...", "0"));
                foreach (DataRow dr in new BLL.YY_BANCILEIXING().GetList("").Tables[0].Rows)
                {
                    ddlLeixing.Items.Add(new ListItem(dr["LeixingName"].ToString(), dr["LeixingId"].ToString()));
                }
                DataTable dt = new BLL.YY_BANCI().GetList("BANCIID=" + id).Tables[0];
                txtBanciName.Text = dt.Rows.Count == 0 ? "" : dt.Rows[0]["BANCINAME"].ToString();
                // When no row is found, the type is preselected from ?LeixingId; otherwise it
                // comes from the row's BANCILEIXINGID.
                ddlLeixing.SelectedValue = (dt.Rows.Count == 0 ? MXRequest.GetQueryInt("LeixingId") : dt.Rows[0]["BANCILEIXINGID"]).ToString();
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Permission is checked again here because the View check in Page_Load runs only on
            // the first load.
            ChkAdminLevel("weixin_banciguanli", (id == 0 ? MXEnums.ActionEnum.Add : MXEnums.ActionEnum.Edit).ToString());
            if (txtBanciName.Text.Trim() == "" || ddlLeixing.SelectedValue == "0")
            {
                JscriptMsg("请填写班次名称并选择班次类型！", "", "Error");
                return;
            }
            // int.Parse is given a value that came from the list's own items.
            new BLL.YY_BANCI().Save(id, txtBanciName.Text.Trim(), int.Parse(ddlLeixing.SelectedValue));
            AddAdminLog((id == 0 ? MXEnums.ActionEnum.Add : MXEnums.ActionEnum.Edit).ToString(), "保存班次信息:" + txtBanciName.Text.Trim());
            JscriptMsg("保存班次成功！", "bancilist.aspx", "Success");
        }
    }
}

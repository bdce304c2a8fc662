/*
 * Shows the rows returned by YY_SFLX.GetList2(0) in a repeater, indents each row by its layer
 * value, and lets an administrator save sort numbers or delete checked rows. The first GET checks
 * View rights under "weixin_zhifuleixing" and binds the list. The two button handlers run on
 * postback, where Page_Load's check is skipped, so each repeats its own Edit or Delete check
 * before changing data. Both handlers walk every repeater item, read the row id from its hidId
 * hidden field, and call the YY_SFLX business object once per row. They then write an admin log
 * entry and send a script message that reloads this page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.Web.UI;
namespace SelraDex.Web.admin.custommanage
{
    /// <summary>
    /// 收费类型列表
    /// </summary>
    public class shoufeileixinglist : ManagePage
    {
        protected HtmlForm form1;
        protected LinkButton btnSave;
        protected LinkButton btnDelete;
        protected Repeater rptList;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The check and the binding run only on the first GET, so postbacks rely on viewstate
            // for the repeater items the button handlers read.
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_zhifuleixing", MXEnums.ActionEnum.View.ToString()); //权限检查
                RptBind();
            }
        }
        //绑定数据
        private void RptBind()
        {
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
        
            //获取数据
            SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();
            DataTable dt = bll.GetList2(0);
            rptList.DataSource = dt;
            rptList.DataBind();
        }
        //行绑定
        protected void rptList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items have no row controls, so only data items are
            // decorated.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                Literal LitFirst = (Literal)e.Item.FindControl("LitFirst");
                HiddenField hidLayer = (HiddenField)e.Item.FindControl("hidLayer");

                string html = "<span style=\"display:inline-block;width:{0}px;\"></span>{1}{2}";
                string strFolder = "<span class=\"folder-open\"></span>";
                string strFile = "<span class=\"folder-line\"></span>";
                // Indentation example: layer 1 shows only the open-folder icon; layer 2 gives a
                // 0px spacer plus line and folder icons; layer 3 gives 24px; each further level
                // adds 24px.
                int layer = Convert.ToInt32(hidLayer.Value);
                if (layer == 1)
                {
                    LitFirst.Text = strFolder;
                }
                else
                {
                    LitFirst.Text = string.Format(html, (layer - 2) * 24, strFile, strFolder);
                }
            }
        }
        //保存排序
        protected void btnSave_Click(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_zhifuleixing", MXEnums.ActionEnum.Edit.ToString()); //权限检查
            SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();

            // Each repeater item is updated on its own call, so an exception partway leaves
            // earlier rows already saved.
            for (int i = 0; i < rptList.Items.Count; i++)
            {
                int id = Convert.ToInt32(((HiddenField)rptList.Items[i].FindControl("hidId")).Value);
                TextBox txtSortId = (TextBox)rptList.Items[i].FindControl("txtSortId");
                int sortId;
                // A blank or non-integer sort box falls back to 99 instead of stopping the save.
                if (!int.TryParse(txtSortId.Text.Trim(), out sortId))
                {
                    sortId = 99;
                }
                //更新排序
               bll.UpdateField(id,"SORT_ID=" + sortId);
            }
            AddAdminLog(MXEnums.ActionEnum.Edit.ToString(), "保存导航排序"); //记录日志
            JscriptMsg("保存排序成功！", "shoufeileixinglist.aspx", "Success");
        }
        //删除选中项
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_zhifuleixing", MXEnums.ActionEnum.Delete.ToString()); //权限检查
            SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();
            for (int i = 0; i < rptList.Items.Count; i++)
            {
                int id = Convert.ToInt32(((HiddenField)rptList.Items[i].FindControl("hidId")).Value);
                CheckBox cb = (CheckBox)rptList.Items[i].FindControl("chkId");
                // Only checked rows are deleted; the id is still parsed for every row first.
                if (cb.Checked)
                {
                    bll.Delete(id);
                }
            }
            AddAdminLog(MXEnums.ActionEnum.Delete.ToString(), "删除导航信息"); //记录日志
            // The extra "parent.loadMenuTree" argument is passed only on delete, not on save.
            JscriptMsg("删除数据成功！", "shoufeileixinglist.aspx", "Success", "parent.loadMenuTree");
        }
    }
}

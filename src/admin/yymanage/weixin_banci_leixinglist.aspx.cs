/*
 * Admin page that lists entries from YY_BANCILEIXING in a repeater and deletes the checked ones.
 * Page_Load checks view rights and binds the list on first load only; the delete button checks
 * delete rights, removes each checked row, logs the action and shows a success message.
 */
namespace SelraDex.Web.admin.yymanage
{
    using SelraDex.BLL;
    using SelraDex.Common;
    using SelraDex.DBUtility;
    using SelraDex.Model;
    using SelraDex.Web.UI;
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class leixinglist : ManagePage
    {
        protected HtmlForm form1;
        protected LinkButton btnDelete;
        protected Repeater rptList;

        /// <summary>
        /// Deletes row by row; each item's hidden hidId holds the record id.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            base.ChkAdminLevel("weixin_bancileixing", MXEnums.ActionEnum.Delete.ToString());
            SelraDex.BLL.YY_BANCILEIXING ybanci = new SelraDex.BLL.YY_BANCILEIXING();

            for (int i = 0; i < this.rptList.Items.Count; i++)
            {
                // Convert.ToInt32 throws if hidId is not numeric.
                int Id = Convert.ToInt32(((HiddenField)this.rptList.Items[i].FindControl("hidId")).Value);
                CheckBox chk = (CheckBox)this.rptList.Items[i].FindControl("chkId");
                if (chk.Checked)
                {
                    ybanci.Delete(Id);
                }
            }
            // The log entry is written even when no box was checked.
            base.AddAdminLog(MXEnums.ActionEnum.Delete.ToString(), "删除导航信息");
            base.JscriptMsg("删除数据成功！", "leixinglist.aspx", "Success", "parent.loadMenuTree");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on first load keeps the checkbox states posted back for the delete
            // handler.
            if (!base.Page.IsPostBack)
            {
                base.ChkAdminLevel("weixin_bancileixing", MXEnums.ActionEnum.View.ToString());
                this.RptBind();
            }
        }

        protected void rptList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.AlternatingItem) || (e.Item.ItemType == ListItemType.Item))
            {
                Literal litFirst = (Literal)e.Item.FindControl("LitFirst");
                string temp = "<span style=\"display:inline-block;width:{0}px;\"></span>{1}{2}";
                string open = "<span class=\"folder-open\"></span>";
                string line = "<span class=\"folder-line\"></span>";
                // tclassid is fixed at 1, so every row gets the folder-open icon.
                int tclassid = 1;
                if (tclassid == 1)
                {
                    litFirst.Text = open;
                }
                else
                {
                    litFirst.Text = string.Format(temp, (tclassid - 2) * 24, line, open);
                }
            }
        }



        private void RptBind()
        {
            SelraDex.Model.wx_userweixin weixinmode = base.GetWeiXinCode();
            SelraDex.BLL.YY_BANCILEIXING bll = new SelraDex.BLL.YY_BANCILEIXING();
            // Loads the list with an empty filter string.
            DataTable dt = bll.GetList("").Tables[0];
            this.rptList.DataSource = dt;
            this.rptList.DataBind();
        }
    }
}

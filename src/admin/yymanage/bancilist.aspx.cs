/*
 * Shows the shift records from BLL YY_BANCI in a repeater and lets an admin delete the ticked
 * rows. The page checks the view permission on first load and the delete permission before
 * deleting.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.Web.UI;

namespace SelraDex.Web.admin.yymanage
{
    public partial class bancilist : ManagePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_banciguanli", MXEnums.ActionEnum.View.ToString()); //检查权限
                RptBind();
            }
        }

        #region 数据绑定=================================
        private void RptBind()
        {   //取得网站编号
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();


            YY_BANCI bll = new YY_BANCI();

            // Passes an empty string to GetList and binds the first table of the result.
            DataTable dt= bll.GetList("").Tables[0];

            this.rptList.DataSource = dt;
            this.rptList.DataBind();
        }
        #endregion

       

        #region 修饰符方法=================================
        /// <summary>
        /// For each data row it sets LitFirst to tree markup. _classlayer is fixed at 1, so every
        /// row gets the open-folder span. The other branch indents by (layer − 2) × 24 px, so layer
        /// 3 would give a 24 px spacer, then a line span, then the open-folder span.
        /// </summary>
        protected void rptList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                Literal LitFirst = (Literal)e.Item.FindControl("LitFirst"); //分类名称
                string _linefirst = "<span style=\"display:inline-block;width:{0}px;\"></span>{1}{2}";
                const string _openline = "<span class=\"folder-open\"></span>";
                const string _line = "<span class=\"folder-line\"></span>";
                int _classlayer=1;
                //开始绑定类型 
                {
                    
                    if (_classlayer == 1)
                    {
                        LitFirst.Text = _openline;
                    }
                    else
                    {
                        LitFirst.Text = string.Format(_linefirst, (_classlayer - 2) * 24, _line, _openline);
                    }
                }

            }
        } 
        #endregion

        #region 批量删除操作=================================
        /// <summary>
        /// Deletes each ticked row by the id in its hidden field. It then logs the deletion,
        /// returns to bancilist.aspx and calls parent.loadMenuTree.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_banciguanli", MXEnums.ActionEnum.Delete.ToString()); //检查权限

            YY_BANCI bll = new YY_BANCI();
            for (int i = 0; i < rptList.Items.Count; i++)
            {
                int _id = Convert.ToInt32(((HiddenField)rptList.Items[i].FindControl("hidId")).Value);
                CheckBox cb = (CheckBox)rptList.Items[i].FindControl("chkId");
                if (cb.Checked)
                {
                    bll.Delete(_id);
                }
            }

            AddAdminLog(MXEnums.ActionEnum.Delete.ToString(), "删除导航信息"); //记录日志
            JscriptMsg("删除数据成功！", "bancilist.aspx", "Success", "parent.loadMenuTree");
        }

        #endregion
    }
}

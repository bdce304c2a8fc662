/*
 * Shows check-in rows either by the id query key through GetYyqdList or by card number through
 * GetYyqdList2, the route yuyueqiandao.aspx uses when a card has several appointments today. Both
 * binds fill the same repeater, so when both keys are present the card-number result replaces the
 * id result. Delete removes the checked records and returns to the check-in page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;

namespace SelraDex.Web.admin.yymanage
{
    public partial class yuyueqiandaolist : SelraDex.Web.UI.ManagePage
    {


        private string id = "";
        private string cardno = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both keys are read as strings, and an empty value skips the matching bind.
            id = MXRequest.GetQueryString("id");
            cardno = MXRequest.GetQueryString("cardno");
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_yuyueqiandao", MXEnums.ActionEnum.View.ToString());


                // If neither key is given, the repeater stays unbound and the page shows no rows.
                if (!string.IsNullOrEmpty(id))
                {
                    RptBind();
                }
                if (!string.IsNullOrEmpty(cardno))
                {
                    RptBind1();
                }

            }
        }

        #region 数据绑定=================================
        private void RptBind()
        {

            var model = GetWeiXinCode();
            //绑定数据
            SelraDex.BLL.YY_YYXXB bll = new SelraDex.BLL.YY_YYXXB();
            DataTable dt = bll.GetYyqdList(id).Tables[0];

            this.rptList.DataSource = dt;
            this.rptList.DataBind();
        }
        private void RptBind1()
        {

            var model = GetWeiXinCode();
            //绑定数据
            SelraDex.BLL.YY_YYXXB bll = new SelraDex.BLL.YY_YYXXB();
            DataTable dt = bll.GetYyqdList2(cardno).Tables[0];

            this.rptList.DataSource = dt;
            this.rptList.DataBind();
        }
        #endregion

        //绑定列表
        protected void rptList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header and footer items have no LitFirst control, so only data rows get the tree
            // icon.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                Literal LitFirst = (Literal)e.Item.FindControl("LitFirst");
                string indent_first = "<span style=\"display:inline-block;width:{0}px;\"></span>{1}{2}";
                string img_first_open = "<span class=\"folder-open\"></span>";
                string img_first_line = "<span class=\"folder-line\"></span>";
                // classlayer is fixed at 1, so every data row takes the first branch and shows
                // only the open-folder icon.
                int classlayer = 1;//栏目深度

                if (classlayer == 1)
                {
                    LitFirst.Text = img_first_open;
                }
                else
                {
                    // The indent is (classlayer - 2) * 24 pixels, so layer 3 would give a 24px
                    // spacer before the line and folder icons.
                    LitFirst.Text = string.Format(indent_first, (classlayer - 2) * 24, img_first_line, img_first_open);
                }

            }
        }
        //主菜单删除
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            //效验权限
            ChkAdminLevel("weixin_yuyueqiandao", MXEnums.ActionEnum.Delete.ToString());

            BLL.YY_YYJLB bll = new BLL.YY_YYJLB();


            for (int i = 0; i < rptList.Items.Count; i++)
            {
                // Each repeater item must hold hidId with a numeric value; otherwise
                // Convert.ToInt32 throws partway through the loop.
                int _id = Convert.ToInt32(((HiddenField)rptList.Items[i].FindControl("hidId")).Value);
                CheckBox cb = (CheckBox)rptList.Items[i].FindControl("chkId");
                if (cb.Checked)
                {
                    // The result of Delete is not checked, so the message below reports success
                    // whatever the deletes returned.
                    bll.Delete(_id);
                }
            }

            AddAdminLog(MXEnums.ActionEnum.Delete.ToString(), "删除预约记录");
            // Returns to yuyueqiandao.aspx without its filters.
            JscriptMsg("删除数据成功！", "yuyueqiandao.aspx", "Success", "parent.loadMenuTree");

        }
    }
}

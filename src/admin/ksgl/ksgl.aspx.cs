/*
 * Page_Load first checks View permission on weixin_keshiguanli, which ends the response when it is
 * denied. It then binds the list from BLL.YY_KSGL for the current administrator's account, passing
 * 0 as the second argument.
 */
using System;
using System.Web.UI.WebControls;
using SelraDex.Common;

namespace SelraDex.Web.admin.ksgl
{
    /// <summary>
    /// 科室列表：公众号的科室按上下级排列，各连到 ksgledit 修改
    /// </summary>
    public class ksgl : UI.ManagePage
    {
        protected Repeater rptList;

        protected void Page_Load(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_keshiguanli", MXEnums.ActionEnum.View.ToString());
            rptList.DataSource = new BLL.YY_KSGL().GetList(GetWeiXinCode().id, 0);
            rptList.DataBind();
        }
    }
}

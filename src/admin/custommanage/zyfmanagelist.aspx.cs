/*
 * Admin page that lists one page of records from the GetZYTFList query of YY_KSGL, highest id
 * first, under the view permission for weixin_chongzhiguanli. The list is bound only on the first
 * GET. The page size is read from and written to the reqrespData_page_size cookie, which the other
 * admin list pages here also use.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.Model;

namespace SelraDex.Web.admin.custommanage
{
	public class zyfmanagelist : SelraDex.Web.UI.ManagePage
	{
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Repeater rptList;
        protected global::System.Web.UI.WebControls.TextBox txtPageNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageContent;
       
        protected int wid = 0;
        protected int channel_id, totalCount, page, pageSize;
        protected string prolistview = string.Empty;
        protected string keywords = string.Empty;
       

        protected void Page_Load(object sender, EventArgs e)
        {
            pageSize = GetPageSize(10); //每页数量
            // Captured before RptBind rewrites this cookie to "Txt", so it reflects the last
            // visit.
            prolistview = Utils.GetCookie("chongzhiguanli_list_view");//记录上次打开的状态

            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_chongzhiguanli", MXEnums.ActionEnum.View.ToString()); //检查权限
                // An empty where clause means no filter. Postbacks do not rebind here, unlike the
                // refund list page.
                RptBind("", "id desc");
            }
        }

        //绑定列表  
        private void RptBind(string _strWhere, string _orderby)
        {
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            wid = model.id;
            page = MXRequest.GetQueryInt("page", 1); 

            SelraDex.BLL.YY_KSGL bll = new SelraDex.BLL.YY_KSGL();
            // totalCount returns the full row count used by the pager.
            DataSet ds = bll.GetZYTFList(pageSize, page, _strWhere, _orderby, out totalCount);

            rptList.DataSource = ds;
            rptList.DataBind();


            //保存在Cookies中
            Utils.WriteCookie("chongzhiguanli_list_view", "Txt", 14400);

            //绑定页码
            txtPageNum.Text = pageSize.ToString();
            // Pager links keep only the page number, since there are no filters to carry.
            string urlSTR = Utils.CombUrlTxt("zyfmanagelist.aspx", "page={0}", "__id__");
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, urlSTR, 8);
        }

        //获得当前页面客户端设置的记录数,保存在cookie中
        private int GetPageSize(int _default_size)
        {
            int _pagesize;
            // Uses the default of 10 when the cookie is missing, not a number, or 0 or below.
            if (int.TryParse(Utils.GetCookie("reqrespData_page_size"), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    return _pagesize;
                }
            }
            return _default_size;
        }

        //设置分页数量
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            Int32 _pagesize;
            if (Int32.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    // Stores only positive sizes. Other input leaves the cookie unchanged.
                    SelraDex.Common.Utils.WriteCookie("reqrespData_page_size", _pagesize.ToString(), 43200);
                }
            }
            // Redirects with no parameters, so paging restarts at page 1.
            Response.Redirect(Utils.CombUrlTxt("zyfmanagelist.aspx", "", "", ""));
        }

        //数据绑定
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            int _id;
            // Only the toIndex command is matched. Others fall through.
            switch (e.CommandName)
            {
                case "toIndex"://首页操作
                    _id = int.Parse(e.CommandArgument.ToString());
                    break;
            }
        }

	}
}

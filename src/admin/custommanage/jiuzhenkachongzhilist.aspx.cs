/*
 * Lists card top-up records one page at a time in a repeater. Page_Load reads the page size, then
 * binds the list only on the first request, after checking the view permission. RptBind takes the
 * page number from the query string, fetches that page, and rebuilds the pager links. Changing the
 * page-size box saves the new size to a cookie and redirects back. The next load reads that cookie
 * through GetPageSize, so the cookie is the only state the two requests share.
 */
using System;
using System.Data;
using System.Web.UI;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using System.Web.UI.WebControls;
using BLL = SelraDex.BLL;
using MODEL = SelraDex.Model;
using SelraDex.Web.UI;
using System.Web;
namespace SelraDex.Web.admin.custommanage
{
    public partial class jiuzhenkachongzhilist : SelraDex.Web.UI.ManagePage
    {
        protected int wid = 0;
        protected int channel_id;
        protected int totalCount;
        protected int page;
        /// <summary>
        /// Page size comes from GetPageSize on every request, so a value saved by
        /// txtPageNum_TextChanged takes effect after its redirect.
        /// </summary>
        protected int pageSize;
        protected string prolistview = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            //每页数量
            pageSize = GetPageSize(10);
            // The view cookie is read on every request, but it is only written in RptBind.
            prolistview = Utils.GetCookie("jiuzhenkachongzhi_list_view");
            if (!Page.IsPostBack)
            {
                //检查权限
                ChkAdminLevel("weixin_jiuzhenkachongzhi", MXEnums.ActionEnum.View.ToString());
                // The list is bound only on the first request, with no filter and newest id first.
                // Postbacks rely on the repeater's view state.
                RptBind("", "id desc");
            }
        }
       
        protected string keywords = string.Empty;

        

        //绑定列表
        private void RptBind(string _strWhere, string _orderby)
        {
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            this.wid = model.id;
            // The page number comes from the query string, with 1 as the default, so pager links
            // carry the page rather than a postback.
            page = MXRequest.GetQueryInt("page", 1);
           
            BLL.YY_KSGL bll = new BLL.YY_KSGL();
            // The BLL fills totalCount through the out parameter, and OutPageList needs it below
            // to work out how many page links to show.
            DataSet ds = bll.GetJZKSKList(this.pageSize, this.page, _strWhere, _orderby, out totalCount);
            rptList.DataSource = ds;
            rptList.DataBind();
            //保存刷新参数信息
            Utils.WriteCookie("jiuzhenkachongzhi_list_view", "Txt", 14400);
            //设置每页数量
            txtPageNum.Text = this.pageSize.ToString();
            //绑定页码
          
            string pageUrl = Utils.CombUrlTxt("jiuzhenkachongzhilist.aspx", "page={0}", "__id__");
            // The pager uses the same pageSize and page that fetched the data, so its links agree
            // with the rows shown.
            PageContent.InnerHtml = Utils.OutPageList(this.pageSize, this.page, totalCount, pageUrl, 8);
        }
        /// <summary>
        /// Returns the size stored in the page-size cookie only when it parses to a positive int.
        /// Otherwise it returns the default. For example, "25" gives 25, while "0", "-3", "abc" or
        /// a missing cookie give the default of 10.
        /// </summary>
        private int GetPageSize(int _default_size)
        {
            int _pagesize;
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
            int _pagesize;
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    // Zero, negative or non-numeric input is not saved, so the old cookie value
                    // stays in force.
                    Utils.WriteCookie("reqrespData_page_size", _pagesize.ToString(), 43200);
                }
            }
            // The redirect runs even when the input was rejected, and it drops any page parameter,
            // so the list reloads at page 1.
            Response.Redirect(Utils.CombUrlTxt("jiuzhenkachongzhilist.aspx", "", "", ""));
        }
        #region 列表操作================================
        /// <summary>
        /// For the "toIndex" command the argument is parsed as an int. int.Parse throws if the
        /// argument is not numeric. Other command names do nothing.
        /// </summary>
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            int Depth;
            string _action = e.CommandName;
            switch (_action)
            {
                case "toIndex":
                    Depth = int.Parse(e.CommandArgument.ToString());
                    break;
            }
        }
        #endregion
    }
}

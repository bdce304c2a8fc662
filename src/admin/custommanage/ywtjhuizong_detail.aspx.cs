/*
 * Shows one page of records from YY_KSGL.GetYwtjList for the value in the time query parameter,
 * with a pager and a page-size box. Page_Load sets the page size from a cookie, then on the first
 * request checks permission and binds. The page number comes from the page query value. Changing
 * the size writes the cookie and redirects, so the new size takes effect on the next load through
 * GetPageSize.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;
namespace SelraDex.Web.admin.custommanage
{
    public partial class ywtjhuizong_detail : SelraDex.Web.UI.ManagePage
    {
        protected int channel_id;
        protected int totalCount, page, pageSize;
        protected int wid = 0;
        protected string prolistview = string.Empty;
        public string strHtml = "";
        protected string keywords = string.Empty;
        protected string startdate = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Passed to RptBind as its first argument and also shown in the heading text.
            startdate = MXRequest.GetQueryString("time");
            pageSize = GetPageSize(10); //每页数量
            prolistview = SelraDex.Common.Utils.GetCookie("yuanwaitijiandetail_list_view");
            if (!Page.IsPostBack)
            {
                strHtml =  startdate + "日体检费用明细列表";
                ChkAdminLevel("weixin_yuanwaitijiandetail", SelraDex.Common.MXEnums.ActionEnum.View.ToString()); //检查权限
                // The sort expression is passed through to GetYwtjList; it casts createdate so
                // that the newest dates come first.
                RptBind(startdate, "CAST(createdate AS DATETIME) desc");
            }
        }

        #region 数据绑定=================================
        private void RptBind(string _strWhere, string _orderby)
        {
            var adminmodel = GetWeiXinCode();
            wid = adminmodel.id;
            // A missing or non-numeric page value falls back to 1.
            page = MXRequest.GetQueryInt("page", 1);
            SelraDex.BLL.YY_KSGL bll = new SelraDex.BLL.YY_KSGL();
            // GetYwtjList fills totalCount, which then drives the pager below.
            System.Data.DataSet ds = bll.GetYwtjList(pageSize, page, _strWhere, _orderby, out totalCount);//获取记录总数

            rptList.DataSource = ds;
            rptList.DataBind();

            SelraDex.Common.Utils.WriteCookie("yuanwaitijiandetail_list_view", "Txt", 14400);

            // Shows the size actually in use, which may be the default 10.
            txtPageNum.Text = pageSize.ToString();
            string pageUrl = SelraDex.Common.Utils.CombUrlTxt("ywtjhuizong_detail.aspx", "page={0}", "__id__");
            this.PageContent.InnerHtml = SelraDex.Common.Utils.OutPageList(pageSize, page, totalCount, pageUrl, 8);

        }
        #endregion

        #region ================================
        /// <summary>
        /// Returns the cookie value only when it parses as a positive integer: "25" gives 25, while
        /// "0", "-3", "abc" or no cookie give _default_size.
        /// </summary>
        private int GetPageSize(int _default_size)
        {
            int _pagesize;
            if (int.TryParse(SelraDex.Common.Utils.GetCookie("reqrespData_page_size"), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    return _pagesize;
                }
            }
            return _default_size;
        }
        #endregion

        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            // Non-numeric or non-positive input leaves the cookie unchanged, but the redirect
            // below still happens.
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    SelraDex.Common.Utils.WriteCookie("reqrespData_page_size", _pagesize.ToString(), 43200);
                }
            }
            // The redirect forces a fresh load in which GetPageSize reads the updated cookie.
            Response.Redirect(SelraDex.Common.Utils.CombUrlTxt("ywtjhuizong_detail.aspx", "", "", ""));
        }
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "toIndex":
                    int toindex = int.Parse(e.CommandArgument.ToString());
                    break;
            }
        }
    }
}

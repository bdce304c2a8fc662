/*
 * Paged summary report bound to a repeater and filtered to rows whose createdate falls between a
 * start date and an end date taken from the query string. When neither date is given, the range
 * runs from the first of the current month to today. The page size comes from a cookie, or 31 if
 * the cookie is missing or invalid. The page-number box and the search button both change the view
 * by redirecting, and Page_Load binds the data only on a non-postback request.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using SelraDex.DBUtility;//Please add references
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.WeiXinComm;

namespace SelraDex.Web.admin.custommanage
{
    public partial class ywtjhuizong : SelraDex.Web.UI.ManagePage
    {
        protected int channel_id;
        protected int totalCount;
        protected int page;
        protected int pageSize;
        protected int wid = 0;
        protected string prolistview = string.Empty;
        protected string keywords = string.Empty;
        protected string startdate;
        protected string enddate;
        protected void Page_Load(object sender, EventArgs e)
        {
            startdate = MXRequest.GetQueryString("starttime");
            enddate = MXRequest.GetQueryString("endtime");
            pageSize = GetPageSize(31); //每页数量
            prolistview = Utils.GetCookie("yuanwaitijianhuizong_list_view");
            // Only when both dates are missing does the default apply; for example, on the 15th of
            // a month the range is the 1st to the 15th.
            if (startdate == "" && enddate == "")
            {
                startdate = DateTime.Now.ToString("yyyy-MM") + "-01";
                enddate = DateTime.Now.ToString("yyyy-MM-dd");
            }
            DateTime _date;
            // Any parseable date is rewritten as yyyy-MM-dd. A value that cannot be parsed becomes
            // an empty string.
            startdate = DateTime.TryParse(startdate, out _date) ? _date.ToString("yyyy-MM-dd") : "";
            enddate = DateTime.TryParse(enddate, out _date) ? _date.ToString("yyyy-MM-dd") : "";
            if (!Page.IsPostBack)
            {
                txtStart.Text = startdate;
                txtEnd.Text = enddate;
                ChkAdminLevel("weixin_yuanwaitijianhuizong", MXEnums.ActionEnum.View.ToString());
                // Each day is covered in full: the start date from 00:00:00 and the end date
                // through 23:59:59.
                RptBind(" cast(createdate as datetime) between cast('" + startdate + " 00:00:00' AS datetime) and cast('" + enddate + " 23:59:59' as datetime)", "createdate desc");//生成表格绑定
            }
        }
        //生成表格绑定数据方法
        private void RptBind(string _strWhere, string _orderby)
        {
            // Reads the page number from the query string (1 when absent) and fetches one page
            // through GetYwtjhuizong, which also returns the total row count through its out
            // parameter. It then binds that page to the repeater and builds the pager HTML from
            // page size, page, total, a URL template holding "__id__", and 8.
            SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
            wid = wxmodel.id;
            page = MXRequest.GetQueryInt("page", 1);
            SelraDex.BLL.YY_KSGL my_user = new SelraDex.BLL.YY_KSGL();
            DataSet ds = my_user.GetYwtjhuizong(this.pageSize, this.page, _strWhere, _orderby, out this.totalCount);
            rptList.DataSource = ds;
            rptList.DataBind();
            //记录浏览状态
            SelraDex.Common.Utils.WriteCookie("yuanwaitijianhuizong_list_view", "Txt", 14400);
            txtPageNum.Text = this.pageSize.ToString();
            string pageUrl = Utils.CombUrlTxt("ywtjhuizong.aspx", "page={0}", "__id__");
            PageContent.InnerHtml = Utils.OutPageList(this.pageSize, this.page, this.totalCount, pageUrl, 8);
        }
        /// <summary>
        /// 设置分页数量
        /// </summary>
        private int GetPageSize(int _default_size)
        {
            // The cookie value is used only if it parses as an integer above zero. Otherwise the
            // default is returned, so 0, a negative number or text falls back to 31.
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
        //回车跳转到指定页
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    // Only a positive integer is saved, with 43200 as the expiry argument. The
                    // redirect still happens for any other input, so an invalid entry simply
                    // reloads with the old size.
                    Utils.WriteCookie("reqrespData_page_size", _pagesize.ToString(), 43200);
                }
            }
            Response.Redirect(Utils.CombUrlTxt("ywtjhuizong.aspx", "", "", ""));
        }

        #region 数据列表绑定操作=================================
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            int ID;
            switch (e.CommandName)
            {
                case "toIndex":
                    ID = int.Parse(e.CommandArgument.ToString());
                    break;
            }
        }
        #endregion

        #region 通用操作方法区域=============================
        #region 列表顶部搜索按钮触发事件
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Passes the raw text of the two date boxes. Page_Load then reparses them, and applies
            // its defaults only when both are empty.
            Response.Redirect(Utils.CombUrlTxt("ywtjhuizong.aspx", "starttime={0}&endtime={1}", txtStart.Text, txtEnd.Text));
        }
        #endregion
        #endregion
    }
}

/*
 * Shows an admin a paged list of the records returned by YY_KSGL.GetJZKTUIFEIList. Page_Load
 * checks the view permission and binds the list only on the first request. RptBind fetches one
 * page and fills the repeater, the page-size box and the pager links. The page size is kept in a
 * cookie: GetPageSize reads it on every load, and txtPageNum_TextChanged writes it and reloads the
 * page.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraDex.WeiXinComm;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.BLL;
using System.Web;

namespace SelraDex.Web.admin.custommanage
{
    public class jiuzhenkatuifeilist : SelraDex.Web.UI.ManagePage
    {
        protected HtmlForm form1;
        protected Repeater rptList;
        protected TextBox txtPageNum;
        protected HtmlGenericControl PageContent;
        protected int channel_id;
        protected int totalCount;
        protected int page;
        protected int pageSize;
        protected int wid = 0;
        protected string prolistview = string.Empty;
        protected string keywords = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, because field values are not kept between
            // requests.
            pageSize = GetPageSize(10); //每页数量
            prolistview = Utils.GetCookie("jiuzhenkatuifei_list_view");
            if (!Page.IsPostBack)
            {
                // The permission check runs before any data is bound.
                ChkAdminLevel("weixin_jiuzhenkatuifei", MXEnums.ActionEnum.View.ToString()); //检查权限
                // The first load uses an empty filter string and orders by id descending.
                RptBind("", "id desc");
            }
        }
        #region 数据绑定=================================
        private void RptBind(string _strWhere, string _orderby)
        {
            SelraDex.Model.wx_userweixin wei = GetWeiXinCode(); //获得微信对象
            wid = wei.id;

            
            // The page number comes from the query string and falls back to 1 when it is absent.
            page = MXRequest.GetQueryInt("page", 1);
            SelraDex.BLL.YY_KSGL mb = new SelraDex.BLL.YY_KSGL();
            // The call fills totalCount through ref, and the pager below uses that count.
            DataSet Ds = mb.GetJZKTUIFEIList(pageSize, page, _strWhere, _orderby, ref totalCount);
            rptList.DataSource = Ds;
            rptList.DataBind();
            Utils.WriteCookie("jiuzhenkatuifei_list_view", "Txt", 14400);
            // Echoes the active size so the box shows the value currently in use.
            txtPageNum.Text = pageSize.ToString();

            //绑定页码
            string pageUrl = Utils.CombUrlTxt("jiuzhenkatuifeilist.aspx", "page={0}", "__id__");
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, pageUrl, 8);
        }
        #endregion


        #region 返回每页数量=====================================
        /// <summary>
        /// Returns the cookie value only when it parses to a positive integer. For example, "20"
        /// gives 20, while "0", "abc" or a missing cookie give the default of 10.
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
        #endregion

        #region 设置分页数量========================
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    // Only positive sizes are stored, so GetPageSize never sees zero or a negative
                    // value from this path.
                    Utils.WriteCookie("reqrespData_page_size", _pagesize.ToString(), 43200);
                }
            }
            // Reloads the list as a new request whether or not the input was valid, so Page_Load
            // picks up the new cookie.
            Response.Redirect(Utils.CombUrlTxt("jiuzhenkatuifeilist.aspx", "", "", ""));
        }
        #endregion


        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "toIndex":
                    int currentid = int.Parse(e.CommandArgument.ToString());
                    break;
            }
        }
    }
}

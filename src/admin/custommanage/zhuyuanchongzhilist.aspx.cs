/*
 * Lists rows from Query_YiYuanXinXi.GetZYList in pages. Page_Load reads the page size, checks the
 * view permission on first load, and calls RptBind. RptBind fetches one page, binds the repeater
 * and renders the pager links. The page size lives in a cookie: txtPageNum_TextChanged writes it
 * and GetPageSize reads it, and the handler's redirect forces a fresh load so the new size takes
 * effect.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Web.sytaren.jiaofeiguanli.dal;
using System.Data.SqlClient;
using SelraDex.DBUtility;
namespace SelraDex.Web.admin.custommanage
{
    public partial class zhuyuanchongzhilist : UI.ManagePage
    {
        protected int wid = 0;
        protected string prolistview = string.Empty;
        protected string keywords = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The page size is resolved before the postback check, so postbacks also use the
            // cookie value. For example, a cookie of "25" gives 25 and a missing cookie gives 10.
            pageSize = GetPageSize(10);
            prolistview = Utils.GetCookie("zhuyuanchongzhi_list_view");
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_zhuyuanjiaofei", MXEnums.ActionEnum.View.ToString()); //检查权限
                // The first load binds with no filter, newest id first.
                RptBind("", "id desc");
            }
        }
        #region 数据绑定=================================
        protected int channel_id;
        protected int totalCount;
        protected int page; //当前第几页（注意这里仅是起始的默认值）
        protected int pageSize;
        private void RptBind(string _strWhere, string _orderby)
        {
            SelraDex.Model.wx_userweixin wxm = this.GetWeiXinCode();
            wid = wxm.id;
            // A missing page query value falls back to page 1.
            page = MXRequest.GetQueryInt("page", 1);
            Query_YiYuanXinXi dal = new Query_YiYuanXinXi();
            // GetZYList fills totalCount through the out parameter, and the pager below needs that
            // total to know how many pages exist.
            DataSet ds = dal.GetZYList(pageSize, page, _strWhere, _orderby, out totalCount);
            rptList.DataSource = ds;
            rptList.DataBind();

            Utils.WriteCookie("zhuyuanchongzhi_list_view", "Txt"); //保存cookie

            txtPageNum.Text = pageSize.ToString();

            string pageUrl = Utils.CombUrlTxt("zhuyuanchongzhilist.aspx", "page={0}", "__id__");
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, pageUrl, 8);

        }

        /// <summary>
        /// Returns the size stored in the reqrespData_page_size cookie when it parses as a positive
        /// int. Zero, negative, empty or non-numeric values fall back to _default_size.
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


        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    // Only a positive number is saved. Invalid input leaves the old cookie in
                    // place, and the redirect just reloads the page.
                    Utils.WriteCookie("reqrespData_page_size", _pagesize.ToString(), 43200);
                }
            }
            // The redirect URL carries no page value, so Page_Load reads the new cookie and
            // rebinds from page 1.
            Response.Redirect(Utils.CombUrlTxt("zhuyuanchongzhilist.aspx", "", "", ""));
        }

        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {

            switch (e.CommandName)
            {

                case "toIndex":
                    int id = int.Parse(e.CommandArgument.ToString());
                    break;

            }
        }
    }
}

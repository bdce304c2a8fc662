/*
 * Shows a paged list of payment records filtered by a date range and a charge category, with a
 * totals row above the list. Page_Load reads starttime, endtime and sflx from the query string and
 * fills in defaults. On a first request it fills the category dropdown through TreeBind, checks
 * view permission, and calls RptBind. RptBind queries YY_KSGL.GetWXJFList, builds the htmheji
 * totals HTML, binds rptList and renders the pager. The search and page-size handlers only
 * redirect back to this page, so every listing comes from a fresh GET that carries its filters in
 * the URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.Web.UI;
using SelraDex.BLL;
using SelraDex.Model;

namespace SelraDex.Web.admin.custommanage
{
    public partial class weixinjiaofeilist : ManagePage
    {
        protected int channel_id;
        protected int wid = 0;
        protected int totalCount, page;
        protected int pageSize;
        protected string prolistview = string.Empty;
        /// <summary>
        /// Totals row HTML built by RptBind and left empty when the query returns no rows; it is
        /// public so the page markup can output it.
        /// </summary>
        public string htmheji = "";
        protected string keywords = string.Empty;
        protected string startdate = "";
        protected string enddate = "";
        protected string sflx = "";
        protected SelraDex.Model.manager admin_info;
        private SelraDex.BLL.YY_SFLX bll = new SelraDex.BLL.YY_SFLX();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Page size comes from the cookie that txtPageNum_TextChanged writes, with 500 used
            // when that cookie is missing.
            pageSize = GetPageSize(500);
            startdate = MXRequest.GetQueryString("starttime");
            enddate = MXRequest.GetQueryString("endtime");
            sflx = MXRequest.GetQueryString("sflx");
            prolistview = Utils.GetCookie("cwk_wxbill_view");

            // Both dates fall back to today only when both are missing; if just one is supplied,
            // the other stays empty.
            if (startdate == "" && enddate == "")
            {
                startdate = DateTime.Now.ToString("yyyy-MM-dd");
                enddate = DateTime.Now.ToString("yyyy-MM-dd");
            }

            // "0000" is the value of the all-categories entry that TreeBind always places first in
            // ddlKSId.
            if (string.IsNullOrEmpty(sflx))
            {
                sflx = "0000";
            }
            // The filter and bind run only on the initial GET; postbacks end in a redirect, which
            // brings the request back here.
            if (!Page.IsPostBack)
            {
                admin_info = GetAdminInfo();
                
                TreeBind(admin_info.id.ToString());
                txtStart.Text = startdate;
                txtEnd.Text = enddate;
                ddlKSId.SelectedValue = sflx;

                ChkAdminLevel("weixin_weixinjiaofei", MXEnums.ActionEnum.View.ToString());
                DataTable dr_list = null;
                string sflxstr = "";
                // For the all-categories choice, the query gets every SFLXID that GetList4 returns
                // for this admin as a quoted, comma-separated list, not "0000".
                if (ddlKSId.SelectedValue.ToString() == "0000")
                {
                    dr_list = bll.GetList4(admin_info.id.ToString());
                    sflxstr = "";
                   
                    if (dr_list.Rows.Count>0)
                    {
                        for (int i = 0;i < dr_list.Rows.Count; i++)
                        {
                            sflxstr += "'"+dr_list.Rows[i]["SFLXID"].ToString()+"'" +",";
                        }
                        // Removes the trailing comma, so rows A and B give "'A','B',", which
                        // becomes "'A','B'". With no rows, sflxstr stays empty.
                        sflxstr=sflxstr.Substring(0,sflxstr.Length-1);
                    }
                    
                    RptBind(txtStart.Text, txtEnd.Text, sflxstr, "id desc");
                }
                else
                {
                    // A single chosen category is passed as its raw value, without the quotes the
                    // list branch adds.
                    RptBind(txtStart.Text, txtEnd.Text, ddlKSId.SelectedValue.ToString(), "id desc");
                }
            }

        }
        /// <summary>
        /// Fills ddlKSId from GetList4 for the given admin id, in row order, after the fixed "0000"
        /// entry; CLASS_LAYER sets the indentation.
        /// </summary>
        private void TreeBind(string nav_type)
        {

            SelraDex.Model.wx_userweixin userwx = GetWeiXinCode();
            DataTable ProArea = bll.GetList4(nav_type);
            ddlKSId.Items.Clear();
            ddlKSId.Items.Add(new ListItem("所有收费类别", "0000"));
            foreach (DataRow dr in ProArea.Rows)
            {
                string titleId = dr["SFLXID"].ToString();
                // int.Parse throws if CLASS_LAYER is empty or not numeric.
                int file_Deep = int.Parse(dr["CLASS_LAYER"].ToString());
                string topTitle = dr["SFLXNAME"].ToString().Trim();
                if (file_Deep == 1)
                {
                    ddlKSId.Items.Add(new ListItem(topTitle, titleId));
                }
                else
                {

                    // Deeper rows are marked with "├ " and then prefixed through
                    // Utils.StringOfChar with a count of depth minus one, so depth 3 gets a count
                    // of 2.
                    topTitle = "├ " + topTitle;
                    topTitle = Utils.StringOfChar(file_Deep - 1, "　") + topTitle;
                    ddlKSId.Items.Add(new ListItem(topTitle, titleId));
                }
            }


        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void RptBind(string _strWhere1, string _strWhere2,string _strWhere3, string _orderby)
        {
            SelraDex.Model.wx_userweixin userwx = GetWeiXinCode();
            // wid holds the current WeChat account id, which GetWeiXinCode supplies.
            wid = userwx.id;
           
            // The page number comes from the "page" query value and defaults to 1.
            page = MXRequest.GetQueryInt("page", 1);
            SelraDex.BLL.YY_KSGL ksbll = new SelraDex.BLL.YY_KSGL();
            // totalCount is filled by reference and later drives the pager.
            DataSet ds = ksbll.GetWXJFList(pageSize, page, _strWhere1, _strWhere2, _strWhere3, _orderby, ref totalCount);
            int htmheji1 = 0;
            decimal htmheji2 = 0;
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Count and sum cover only the rows in ds.Tables[0], the rows fetched for this
                // page.
                htmheji1 = ds.Tables[0].Rows.Count;
              
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Each totalje is converted from its text, so an empty or non-numeric value
                    // throws FormatException. Example: values 10, 20.5 and 30 give htmheji2 =
                    // 60.5.
                    htmheji2 = htmheji2 + Convert.ToDecimal(ds.Tables[0].Rows[i]["totalje"].ToString());
                }
                // With three rows totalling 60.5, the row shows "3人/次" and "60.5元" in red.
                htmheji = "<tr><th width=\"5%\"> </th>"
                    + "<th width=\"10%\"> <font><b>合计数量：</b> </font></th> "
                    + "<th width=\"10%\"><font  color=\"red\">" + htmheji1 + "人/次 </font></th> "
                    + "<th width=\"10%\"><font><b>总金额：</b> </font></th>"
                    + "<th width=\"10%\"> <font  color=\"red\">" + htmheji2 + "元 </font></th>"
                    + "<th width=\"10%\"> </th>"
                    + "<th width=\"18%\"> </th>"
                    + "<th width=\"18%\"> </th></tr>";
            }
            else
            {
                htmheji = "";
            }
            rptList.DataSource = ds.Tables[0].DefaultView;
            rptList.DataBind();
            Utils.WriteCookie("weixinjiaofei_list_view", "Txt", 14400);
            txtPageNum.Text = pageSize.ToString();
            // "__id__" is the placeholder that Utils.OutPageList fills with each page number when
            // building links.
            string pageUrl = Utils.CombUrlTxt("weixinjiaofeilist.aspx", "page={0}", "__id__");
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, pageUrl, 8);
        }

        /// <summary>
        /// Returns the cookie page size only when it parses as a positive int; otherwise it returns
        /// _default_size.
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
        /// <summary>
        /// Stores a positive page size in the cookie and then redirects; invalid or non-positive
        /// input leaves the stored size unchanged.
        /// </summary>
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    Utils.WriteCookie("reqrespData_page_size", _pagesize.ToString(), 43200);
                }
            }
            // The redirect passes no filter values, so Page_Load falls back to its date and
            // category defaults.
            Response.Redirect(Utils.CombUrlTxt("weixinjiaofeilist.aspx", "",""));
        }
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            int id = 0;
            switch (e.CommandName)
            {

                case "toIndex":
                    id = int.Parse(e.CommandArgument.ToString());
                    break;
              
            }

        }
        /// <summary>
        /// 查询
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {

            // Puts the filters into the query string without a page value, so results restart at
            // page 1.
            Response.Redirect(Utils.CombUrlTxt("weixinjiaofeilist.aspx", "starttime={0}&endtime={1}&sflx={2}", txtStart.Text,txtEnd.Text,ddlKSId.SelectedValue.ToString()));
        
             
        }
    }
}

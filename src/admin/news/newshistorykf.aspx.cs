/*
 * Shows a paged list of rule-content items in rule 445 that the signed-in manager created and that
 * are marked 已发送, optionally filtered by keyword. Keywords and page number come from the query
 * string and the page size from a cookie. The search and page-size handlers therefore only write
 * those values and redirect, and RptBind rebuilds the list from them on the next GET.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.Web.UI;

namespace SelraDex.Web.admin.news
{
    public class newshistorykf : SelraDex.Web.UI.ManagePage
    {
        protected HtmlForm form1;
        protected TextBox txtKeywords;
        protected LinkButton lbtnSearch;
        protected Repeater rptList;
        protected TextBox txtPageNum;
        protected HtmlGenericControl PageContent;

        /// <summary>
        /// totalCount is filled by the paged GetList call and feeds the pager; page and pageSize
        /// are set on each load.
        /// </summary>
        protected int totalCount;
        protected int page;
        protected int pageSize;

        SelraDex.BLL.wx_requestRuleContent rcbll = new SelraDex.BLL.wx_requestRuleContent();
        SelraDex.BLL.wx_userweixin userbll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.wx_requestRule requestbll = new SelraDex.BLL.wx_requestRule();
        protected string keywords = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {

            keywords = SelraDex.Common.MXRequest.GetQueryString("keywords");
            this.pageSize = GetPageSize(10); //每页数量
            if (!Page.IsPostBack)
            {
                RptBind();
            }
        }

        #region 数据绑定=================================
        private void RptBind()
        {
            this.page = SelraDex.Common.MXRequest.GetQueryInt("page", 1);
            SelraDex.Model.manager modelAdimin = GetAdminInfo();
            // The manager id is quoted and compared with uid, and results are ordered newest first
            // by id.
            string strWhere = "rId=445 and uid='" + modelAdimin.id + "' and remark='已发送' " + CombSqlTxt(keywords);
            rptList.DataSource = rcbll.GetList(pageSize, page, strWhere, "  id desc", out totalCount);
            rptList.DataBind();
            txtPageNum.Text = this.pageSize.ToString();
            // The pager URL keeps the keywords and uses __id__ as the page-number placeholder
            // passed to Utils.OutPageList.
            string _urlPattern = Utils.CombUrlTxt("newshistorykf.aspx", "keywords={0}&page={1}", keywords, "__id__");
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, _urlPattern, 8);
        }

        protected string CombSqlTxt(string _keywords)
        {
            StringBuilder strTemp = new StringBuilder();
            // Single quotes are removed before the text goes into the LIKE patterns. For the
            // keyword flu the clause is " and (rContent like '%flu%' or rContent2 like '%flu%')",
            // and an empty keyword adds nothing.
            _keywords = _keywords.Replace("'", "");
            if (!string.IsNullOrEmpty(_keywords))
            {
                strTemp.Append(" and (rContent like  '%" + _keywords + "%' or rContent2 like '%" + _keywords + "%')");
            }
            return strTemp.ToString();
        }
        private int GetPageSize(int _default_size)
        {
            int _pagesize;
            // Only a positive integer stored in the cookie is used; a missing, non-numeric or
            // non-positive value falls back to the default, which is 10 here.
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

        //搜索
        protected void lbtnSearch_Click(object sender, EventArgs e)
        {
            // The redirect carries only keywords, so a new search starts again at page 1.
            Response.Redirect(Utils.CombUrlTxt("newshistorykf.aspx", "keywords={0}", this.txtKeywords.Text));
        }
        //设置分页数量
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            if (int.TryParse(this.txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    // The cookie is written only for a positive number, and the page reloads with
                    // the current keywords either way, starting from page 1.
                    Utils.WriteCookie("reqrespData_page_size", _pagesize.ToString(), 14400);
                }
            }
            Response.Redirect(Utils.CombUrlTxt("newshistorykf.aspx", "keywords={0}", this.keywords));
        }

        protected void rptList_DataBinding(object sender, EventArgs e)
        {
        }
    }
}

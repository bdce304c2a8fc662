/*
 * Admin list page for charge-category authorisations. It fills a category dropdown, shows one page
 * of authorisation rows filtered by category and user-name keyword, and deletes ticked rows. The
 * filter state lives in the query string (keshiid, keywords, page) and the page size lives in a
 * cookie. Every filter change, search, page-size change and delete ends in a redirect back to this
 * page that carries those values, and the next GET rebinds. Page_Load runs before the postback
 * handlers and fills keshi_id and keywords from the query, so the handlers build their redirects
 * from those fields.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;


using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Templates;

namespace SelraDex.Web.admin.custommanage
{
	public class shoufeishouquan : SelraDex.Web.UI.ManagePage
	{
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.LinkButton btnDelete;
        protected global::System.Web.UI.WebControls.DropDownList ddlKSId;
        protected global::System.Web.UI.WebControls.TextBox txtKeywords;
        protected global::System.Web.UI.WebControls.LinkButton lbtnSearch;
        protected global::System.Web.UI.WebControls.Repeater rptList1;
        protected global::System.Web.UI.WebControls.TextBox txtPageNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageContent;

        protected int id;
        protected string keywords = string.Empty;
        /// <summary>
        /// totalCount is filled through the out parameter of the BLL list call in RptBind and then
        /// drives the pager.
        /// </summary>
        protected int totalCount, page, pageSize;
        protected int keshi_id;

        protected void Page_Load(object sender, EventArgs e)
        {
            id = MXRequest.GetQueryInt("id");
            keshi_id = MXRequest.GetQueryInt("keshiid");
            keywords = MXRequest.GetQueryString("keywords");
            // Read on every request, postbacks included, so the value is already set when RptBind
            // or a handler runs.
            pageSize = GetPageSize(10); //每页数量

            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_shoufeishouquan", MXEnums.ActionEnum.View.ToString());
                //绑定科室
                TreeBind();
                // The fixed id>0 condition gives CombSqlTxt a clause to attach to, because its
                // text starts with " and". Rows are ordered by SFLEID ascending.
                RptBind(keshi_id, "id>0" + CombSqlTxt(keywords), "SFLEID asc");
            }
        }

        //绑定科室
        private void TreeBind()
        {
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            SelraDex.BLL.YY_SFLX bll2 = new SelraDex.BLL.YY_SFLX();
            DataTable ds2 = bll2.GetList3(0);

            ddlKSId.Items.Clear();
            // The all-categories entry carries 0000, and ddlKSId_SelectedIndexChanged puts that
            // value straight into the keshiid query parameter.
            ddlKSId.Items.Add(new ListItem("所有收费类别", "0000"));
            foreach (DataRow dr in ds2.Rows)
            {
                string id = dr["SFLXID"].ToString();
                int _class_layer = int.Parse(dr["CLASS_LAYER"].ToString());
                string _zb_name = dr["SFLXNAME"].ToString().Trim();
                // Top-layer categories are added as they are. Deeper layers are indented so the
                // flat list reads as a tree.
                if (_class_layer == 1)
                {
                    ddlKSId.Items.Add(new ListItem(_zb_name, id));
                }
                else
                {
                    _zb_name = "├ " + _zb_name;
                    // Example: a layer-3 row named X becomes two full-width spaces followed by "├
                    // X", so the indent grows by one space for each level below the top. A
                    // CLASS_LAYER value that is not an integer makes int.Parse throw.
                    _zb_name = Utils.StringOfChar((_class_layer - 1), "　") + _zb_name;
                    ddlKSId.Items.Add(new ListItem(_zb_name, id));
                }

            }
        }

        //绑定列表  
        private void RptBind(int _keshi_id,string _strWhere, string _orderby)
        { 
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            page = MXRequest.GetQueryInt("page", 1);
            // Only a positive category id preselects the dropdown. Otherwise the first entry, for
            // all categories, stays selected.
            if (keshi_id > 0)
            {
                ddlKSId.SelectedValue = _keshi_id.ToString();
            }
            txtKeywords.Text = keywords;

            SelraDex.BLL.YY_SFLXSQ bll = new SelraDex.BLL.YY_SFLXSQ();
            // The query is scoped to the current account's id as well as the category. totalCount
            // receives the full match count, not just this page's rows.
            DataTable ds = bll.GetWCodeList(model.id,_keshi_id,pageSize, page, _strWhere, _orderby, out totalCount).Tables[0];

            rptList1.DataSource = ds;
            rptList1.DataBind();


            //绑定页码
            txtPageNum.Text = pageSize.ToString();
            // The category and keywords are kept in every pager link. The page slot is left as the
            // token __id__, so one template serves all the page links that OutPageList renders.
            string urlSTR = Utils.CombUrlTxt("shoufeishouquan.aspx", "keshiid={0}&keywords={1}&page={2}", keshi_id.ToString(), keywords, "__id__");
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, urlSTR, 8);
        }

        //组合SQL查询语句
        protected string CombSqlTxt(string _keywords)
        {
            StringBuilder strTemp = new StringBuilder();
            // Single quotes are removed before the keyword is placed inside the quoted LIKE
            // literal. Example: O'Neil gives " and USERNAME like '%ONeil%'". An empty keyword adds
            // nothing.
            _keywords = _keywords.Replace("'", "");//取消单引号的查询
            if (!string.IsNullOrEmpty(_keywords))
            {
                strTemp.Append(" and USERNAME like '%" + _keywords + "%'");
            }

            return strTemp.ToString();
        }

        //获得当前页面客户端设置的记录数,保存在cookie中
        private int GetPageSize(int _default_size)
        {
            int _pagesize;
            // A missing cookie, text that is not a number, or a value of 0 or below all fall back
            // to the default, which is 10 here.
            if (int.TryParse(Utils.GetCookie("sfxmsq_page_size"), out _pagesize))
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
                    // Only a positive number is stored. Anything else leaves the old cookie in
                    // place.
                    SelraDex.Common.Utils.WriteCookie("sfxmsq_page_size", _pagesize.ToString(), 43200);
                }
            }
            // The redirect keeps the category and keywords but leaves out page, so the list
            // restarts at page 1 with the new size.
            Response.Redirect(Utils.CombUrlTxt("shoufeishouquan.aspx", "keshiid={0}&keywords={1}", keshi_id.ToString(), keywords.ToString()));
        }

        //选择科室
        protected void ddlKSId_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the category also drops the page parameter, so filtering always starts on
            // the first page.
            Response.Redirect(Utils.CombUrlTxt("shoufeishouquan.aspx", "keshiid={0}&keywords={1}", ddlKSId.SelectedValue, keywords));
        }

        //搜索
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // The typed keyword goes into the query string and is turned into SQL by CombSqlTxt on
            // the next load. The current category is kept.
            Response.Redirect(Utils.CombUrlTxt("shoufeishouquan.aspx", "keshiid={0}&keywords={1}", keshi_id.ToString(), txtKeywords.Text));
        }

        //删除
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_shoufeishouquan", MXEnums.ActionEnum.Delete.ToString());//检查权限
            int sucCount = 0;
            int errorCount = 0;
            
            SelraDex.BLL.YY_SFLXSQ bll = new SelraDex.BLL.YY_SFLXSQ();

            // Each repeater row holds its record id in hidId. Only rows whose chkId box is ticked
            // are deleted, one at a time, and each result is counted as a success or a failure.
            for (int i = 0; i < rptList1.Items.Count; i++)
            {
 
                int _c_id = Convert.ToInt32(((HiddenField)rptList1.Items[i].FindControl("hidId")).Value);
                CheckBox cb = (CheckBox)rptList1.Items[i].FindControl("chkId");
                if (cb.Checked)
                {
                    if (bll.Delete(_c_id))
                    {
                        sucCount = sucCount + 1;
                    }
                    else
                    {
                        errorCount = errorCount + 1;
                    }
                }
            }
            // Both counts go to the admin log and to the message box, which then redirects back
            // with the same category and keywords.
            AddAdminLog(MXEnums.ActionEnum.Delete.ToString(), "删除授权成功" + sucCount + "条，失败" + errorCount + "条"); //记录日志
            JscriptMsg("删除成功" + sucCount + "条，失败" + errorCount + "条！", Utils.CombUrlTxt("shoufeishouquan.aspx", "keshiid={0}&keywords={1}", keshi_id.ToString(), keywords.ToString()), "Success");
        }
	}
}

/*
 * Admin list page for department schedule records: the first load checks view permission, fills
 * the department dropdown as an indented tree and binds one page of records filtered by department
 * and department name. The filter values and page number travel in the query string. The page size
 * comes from a cookie that is shared with the check-in page. Page_Load copies these values into
 * fields on every request, and the handlers read those fields. Dropdown, search and page-size
 * changes redirect back here with rebuilt parameters instead of rebinding. Delete reports its
 * counts through a message whose link points to the same URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;


namespace SelraDex.Web.admin.yymanage
{
    /// <summary>
    /// 功能描述:科室排班表
    /// </summary>
    public partial class kspbblist : SelraDex.Web.UI.ManagePage
    {

        /// <summary>
        /// Keyword filter from the query string; it also prefills the search box and is carried
        /// into every rebuilt URL.
        /// </summary>
        protected string keywords = string.Empty;
        protected int id;
        protected int totalCount;
        protected int page;
        protected int pageSize;
        /// <summary>
        /// Department filter from the "keshiid" query key; RptBind only preselects the dropdown
        /// when this is above zero.
        /// </summary>
        protected int keshi_id;
        protected void Page_Load(object sender, EventArgs e)
        {
            // These values are read on postbacks too, so event handlers rebuild URLs from the
            // filters of the page that was posted.
            id = MXRequest.GetQueryInt("id");
            keshi_id = MXRequest.GetQueryInt("keshiid");
            keywords = MXRequest.GetQueryString("keywords");
            // Uses the page size from the cookie, or 10 when the cookie is missing or not
            // positive.
            pageSize = GetPageSize(10);

            // Binding only on the first load lets the repeater keep its items across the postback,
            // so btnDelete_Click can read their checkboxes.
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_keshipaiban", MXEnums.ActionEnum.View.ToString());
                TreeBind();

                // "id>0" is a base condition that CombSqlTxt can extend with " and ..." clauses;
                // for the keyword eye the condition becomes "id>0 and ksmc like '%eye%'".
                RptBind(keshi_id, "id>0" + CombSqlTxt(keywords),
                 "keshiid asc,add_time desc");
            }
        }

        #region 绑定科室类型列表=================================
        /// <summary>
        /// Rows keep the order GetList returns; layer-1 rows are added as plain names and deeper
        /// rows get an indented "├ " prefix.
        /// </summary>
        private void TreeBind()
        {
            var model = GetWeiXinCode();
            SelraDex.BLL.YY_KSGL bll = new SelraDex.BLL.YY_KSGL();


            DataTable dt = bll.GetList(model.id, 0);

            this.ddlKSId.Items.Clear();
            // The empty value stands for all departments and makes ddlKSId_SelectedIndexChanged
            // redirect with an empty keshiid.
            this.ddlKSId.Items.Add(new ListItem("所有类别", ""));
            string Id;
            int ClassLayer; string b;
            foreach (DataRow dr in dt.Rows)
            {
                Id = dr["id"].ToString();
                // class_layer must hold an integer; a non-numeric value makes int.Parse throw and
                // the whole page load fails.
                ClassLayer = int.Parse(dr["class_layer"].ToString());
                b = dr["ksmc"].ToString().Trim();
                if (ClassLayer == 1)
                {
                    this.ddlKSId.Items.Add(new ListItem(b, Id));

                }
                else
                {
                    b = "├ " + b;
                    // The indent count is ClassLayer - 1, so a layer-3 row gets a count of 2 ahead
                    // of its "├ " marker.
                    b = Utils.StringOfChar(ClassLayer - 1, "　") + b;
                    this.ddlKSId.Items.Add(new ListItem(b, Id));//二级类别
                }

            }

        }

        #endregion

        /// <summary>
        /// _keshi_id only preselects the dropdown; the query and the pager URL use the keshi_id
        /// field.
        /// </summary>
        private void RptBind(int _keshi_id, string _strWhere, string _orderby)
        {
            var model = GetWeiXinCode();
            // The page number defaults to 1 when the query has none.
            page = MXRequest.GetQueryInt("page", 1);
            if (keshi_id > 0)
            {
                // This has to run after TreeBind has filled the items, because a DropDownList
                // rejects a SelectedValue that is not among its items.
                this.ddlKSId.SelectedValue = _keshi_id.ToString();
            }
            txtKeywords.Text = keywords;
            //绑定列表
            SelraDex.BLL.YY_KSPBB bll = new SelraDex.BLL.YY_KSPBB();
            // totalCount receives the number of matching rows across all pages and feeds the pager
            // below.
            DataTable dt = bll.GetWCodeList(model.id, keshi_id, pageSize, page, _strWhere, _orderby, out totalCount).Tables[0];
            this.rptList1.DataSource = dt;
            this.rptList1.DataBind();

            this.txtPageNum.Text = pageSize.ToString();

            //绑定页码
            string _pageUrl = Utils.CombUrlTxt("kspbblist.aspx", "keshiid={0}&keywords={1}&page={2}",
                  keshi_id.ToString(), keywords, "__id__");
            // _pageUrl keeps the literal __id__ in the page slot, and OutPageList fills it in for
            // each page link.
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, _pageUrl, 8);
        }

        #region 组合SQL查询语句==============================
        /// <summary>
        /// 组合SQL查询语句
        /// </summary>
        protected string CombSqlTxt(string _keywords)
        {
            StringBuilder strTemp = new StringBuilder();
            // Single quotes are removed before the keyword goes into the SQL text, so O'Neil is
            // searched as ONeil.
            _keywords = _keywords.Replace("'", "");
            if (!string.IsNullOrEmpty(_keywords))
            {
                strTemp.Append(" and ksmc like '%" + _keywords + "%'");
            }

            // An empty keyword returns an empty string, which leaves the caller's condition
            // unchanged.
            return strTemp.ToString();
        }
        #endregion

        /// <summary>
        /// 返回每页数量
        /// </summary>
        private int GetPageSize(int _default_size)

        {
            int _pagesize;
            // The same cookie name is used by yuyueqiandao.aspx, so a size set on either page
            // applies to both.
            if (int.TryParse(Utils.GetCookie("yypbb_page_size"), out _pagesize))
            {
                // A zero or negative value falls through to the default.
                if (_pagesize > 0)
                {
                    return _pagesize;
                }
            }
            return _default_size;
        }

        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    // Only positive sizes are stored; other input leaves the existing cookie as it
                    // is.
                    Utils.WriteCookie("yypbb_page_size", _pagesize.ToString(), 43200);
                }
            }
            // The redirect drops the page parameter, so the list restarts at page 1 with the new
            // size.
            Response.Redirect(Utils.CombUrlTxt("kspbblist.aspx", "keshiid={0}&keywords={1}",
                keshi_id.ToString(), keywords.ToString()));
        }

        protected void ddlKSId_SelectedIndexChanged(object sender, EventArgs e)
        {
            Response.Redirect(Utils.CombUrlTxt("kspbblist.aspx", "keshiid={0}&keywords={1}",
               ddlKSId.SelectedValue, keywords));
        }
        /// <summary>
        /// The department filter is kept, and Page_Load reads the new keyword from the URL.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            //搜索只需要跳转到搜索页代码即可，在页面加载的时候，搜索框会取地址栏的值显示进去
            Response.Redirect(Utils.CombUrlTxt("kspbblist.aspx", "keshiid={0}&keywords={1}",
                keshi_id.ToString(), txtKeywords.Text));
        }

        //主菜单删除
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            //效验权限
            ChkAdminLevel("weixin_keshipaiban", MXEnums.ActionEnum.Delete.ToString());


            // This local variable hides the totalCount field and counts only successful deletes.
            int totalCount = 0;
            int errorCount = 0;
            BLL.YY_KSPBB bll = new BLL.YY_KSPBB();

            for (int i = 0; i < rptList1.Items.Count; i++)
            {
                // Each repeater item must hold the hidId and chkId controls; a missing or
                // non-numeric hidden id throws here.
                int _id = Convert.ToInt32(((HiddenField)rptList1.Items[i].FindControl("hidId")).Value);
                CheckBox cb = (CheckBox)rptList1.Items[i].FindControl("chkId");
                if (cb.Checked)
                {
                    // A failed delete is counted and the loop continues to the next row.
                    if (bll.Delete(_id))
                    {
                        totalCount += 1;
                    }
                    else
                    {
                        errorCount += 1;
                    }
                }
            }

            AddAdminLog(MXEnums.ActionEnum.Delete.ToString(), "删除排版内容成功" + totalCount + "条，失败" + errorCount + "条");
            // The result message links back to the list with the current department and keyword
            // filters.
            JscriptMsg("删除成功" + totalCount + "条，失败" + errorCount + "条！", Utils.CombUrlTxt("kspbblist.aspx", "keshiid={0}&keywords={1}",
                keshi_id.ToString(), keywords.ToString()), "Success");
        }
    }
}

/*
 * Admin list of schedule entries with a department filter, a name search, paging and batch delete.
 * The filter state lives in the query string (keshiid, keywords, page), and the page size lives in
 * a cookie. Each UI event writes the new state into a redirect back to this page, so the
 * first-load branch of Page_Load is where data is bound. TreeBind fills the department drop-down.
 * RptBind queries YY_ZJPBB with the department, the where text built from "id>0" plus CombSqlTxt,
 * and a sort order, then renders the pager HTML.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraDex.Model;
using SelraDex.Common;

namespace SelraDex.Web.admin.zjpb
{
    public class zjpbblist : SelraDex.Web.UI.ManagePage
    {
        protected int id;
        protected int totalCount;
        protected int page;
        protected int pageSize;

        protected int keshi_id;
        protected string keywords = string.Empty;

        protected HtmlForm form1;
        protected LinkButton btnDelete;
        protected DropDownList ddlKSId;
        protected TextBox txtKeywords;
        protected LinkButton lbtnSearch;
        protected Repeater rptList1;
        protected TextBox txtPageNum;
        protected HtmlGenericControl PageContent;


        protected void Page_Load(object sender, EventArgs e)
        {
            id = MXRequest.GetQueryInt("id");
            keshi_id = MXRequest.GetQueryInt("keshiid");
            keywords = MXRequest.GetQueryString("keywords");
            // The page size is read on every request, postbacks included, and falls back to 10
            // when the cookie is missing or unusable.
            pageSize = GetPageSize(10);
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixn_zhuanjiapaiban", MXEnums.ActionEnum.View.ToString());
                TreeBind();
                // "id>0" gives the where text a base that CombSqlTxt's " and …" fragment can
                // attach to; for example, keywords Li gives "id>0 and zjname like '%Li%'".
                RptBind(keshi_id, "id>0" + CombSqlTxt(keywords), "keshiid asc,add_time desc");
            }
        }

        //树型绑定科室
        private void TreeBind()
        {
            SelraDex.Model.wx_userweixin wximodel = GetWeiXinCode();
            SelraDex.BLL.YY_KSGL _bll = new SelraDex.BLL.YY_KSGL();
            DataTable dt = _bll.GetList(wximodel.id, 0);


            ddlKSId.Items.Clear();
            // The first item has an empty value, so picking it redirects with an empty keshiid.
            ddlKSId.Items.Add(new ListItem("所有类别", ""));
            foreach (DataRow dr in dt.Rows)
            {
                string _id = dr["id"].ToString();
                // class_layer must parse as an int, otherwise FormatException is thrown.
                int _class_layer = int.Parse(dr["class_layer"].ToString());
                string _title = dr["ksmc"].ToString().Trim();
                if (_class_layer == 1)
                {
                    ddlKSId.Items.Add(new ListItem(_title, _id));
                }
                else
                {
                    _title = "├ " + _title;
                    // Deeper layers are indented with full-width spaces before the branch mark;
                    // for example, layer 3 gets two spaces and then "├ ".
                    _title = Utils.StringOfChar((_class_layer - 1), "　") + _title;
                    ddlKSId.Items.Add(new ListItem(_title, _id));
                }
            }
        }
        private void RptBind(int _keshi_id, string _strWhere, string _orderby)
        {
            SelraDex.Model.wx_userweixin wximodel = GetWeiXinCode();
            page = MXRequest.GetQueryInt("page", 1);
            // The drop-down is preselected only for a positive department id, and 0 leaves "所有类别"
            // selected.
            if (keshi_id > 0)
            {
                ddlKSId.SelectedValue = _keshi_id.ToString();
            }
            txtKeywords.Text = keywords;

            SelraDex.BLL.YY_ZJPBB bll = new SelraDex.BLL.YY_ZJPBB();
            // totalCount is filled through ref and then drives the pager below.
            DataTable dt = bll.GetWCodeList(wximodel.id, keshi_id, pageSize, page, _strWhere, _orderby, ref totalCount).Tables[0];

            rptList1.DataSource = dt;
            rptList1.DataBind();

            txtPageNum.Text = pageSize.ToString();

            // The page slot holds the literal token __id__ instead of a number, and the pager
            // builder receives this URL as its template.
            string pageUrl = Utils.CombUrlTxt("zjpbblist.aspx", "keshiid={0}&keywords={1}&page={2}", keshi_id.ToString(), keywords, "__id__");
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, pageUrl, 8);
        }
        protected string CombSqlTxt(string _keywords)
        {
            StringBuilder strTemp = new StringBuilder();
            // Single quotes are stripped before the keyword is placed inside the quoted LIKE
            // pattern, so O'Neil becomes ONeil. A keyword that is empty after stripping adds no
            // condition.
            _keywords = _keywords.Replace("'", "");
            if (!string.IsNullOrEmpty(_keywords))
            {
                strTemp.Append(" and zjname like '%" + _keywords + "%'");
            }
            return strTemp.ToString();
        }

        private int GetPageSize(int _default_size)
        {
            int _pagesize;
            // Non-numeric and non-positive cookie values both fall through to the default.
            if (int.TryParse(Utils.GetCookie("zjpbb_page_size"), out _pagesize))
            {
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
                    // Invalid or non-positive input leaves the cookie as it was, but the redirect
                    // below still runs.
                    Utils.WriteCookie("zjpbb_page_size", _pagesize.ToString(), 43200);
                }
            }
            // The redirect carries no page parameter, so the list restarts at page 1, the default
            // read in RptBind.
            Response.Redirect(Utils.CombUrlTxt("zjpbblist.aspx", "keshiid={0}&keywords={1}", keshi_id.ToString(), keywords.ToString()));
        }

        protected void ddlKSId_SelectedIndexChanged(object sender, EventArgs e)
        {
            Response.Redirect(Utils.CombUrlTxt("zjpbblist.aspx", "keshiid={0}&keywords={1}", ddlKSId.SelectedValue, keywords));
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            Response.Redirect(Utils.CombUrlTxt("zjpbblist.aspx", "keshiid={0}&keywords={1}", keshi_id.ToString(), txtKeywords.Text));
        }

        //批量删除
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Deleting needs its own Delete permission on top of the View check done at load.
            ChkAdminLevel("weixn_zhuanjiapaiban", MXEnums.ActionEnum.Delete.ToString());

            int sucCount = 0;
            int errorCount = 0;
            SelraDex.BLL.YY_ZJPBB bll = new SelraDex.BLL.YY_ZJPBB();
            // Only the rows rendered on the current page are visited, and each row must contain
            // hidId and chkId controls.
            for (int i = 0; i < rptList1.Items.Count; i++)
            {
                // The id is parsed before the checkbox is tested, so a non-numeric hidden value
                // throws even for an unchecked row.
                int _id = Convert.ToInt32(((HiddenField)rptList1.Items[i].FindControl("hidId")).Value);
                CheckBox cb = (CheckBox)rptList1.Items[i].FindControl("chkId");
                if (cb.Checked)
                {
                    if (bll.Delete(_id))
                    {
                        sucCount += 1;
                    }
                    else
                    {
                        errorCount += 1;
                    }
                }
            }
            // The log entry is written even when both counts are zero.
            AddAdminLog(MXEnums.ActionEnum.Delete.ToString(), "删除排版内容成功" + sucCount + "条，失败" + errorCount + "条");
            JscriptMsg("删除成功" + sucCount + "条，失败" + errorCount + "条！", Utils.CombUrlTxt("zjpbblist.aspx", "keshiid={0}&keywords={1}", keshi_id.ToString(), keywords.ToString()), "Success");
        }
    }
}

/*
 * Lists appointment schedule entries one page at a time, filtered by department (ksid) and by a
 * keyword matched against the expert's name. The filters live in the query string. The department
 * dropdown, the search button and the page-size box each redirect back with rebuilt query values,
 * and Page_Load then rebuilds the list from them. The page size is kept in the yypbb_page_size
 * cookie, and ticked rows can be deleted in bulk.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.Web.UI;

namespace SelraDex.Web.admin.yymanage
{
    public partial class yuyuepaiban : ManagePage
    {
        protected string keywords = string.Empty;
        protected int id;
        protected int totalCount;
        protected int page;
        protected int pageSize;
        protected int keshi_id;
        protected void Page_Load(object sender, EventArgs e)
        {
            id = MXRequest.GetQueryInt("id");

            // Department filter from the query string.
            keshi_id = MXRequest.GetQueryInt("ksid");
            keywords = MXRequest.GetQueryString("keywords");

            pageSize = GetPageSize(10); //每页数量

            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_yuyuepaiban", MXEnums.ActionEnum.View.ToString()); //检查权限
                TreeBind();
                // The where clause always starts with "id>0", so CombSqlTxt's " and ..." fragment
                // can be appended directly. Rows are ordered by shijian ascending, then ksid
                // descending.
                RptBind(keshi_id, "id>0" + CombSqlTxt(keywords), "shijian asc,ksid desc");
            }
        }

        #region 绑定科室零级子菜单控件=================================
        /// <summary>
        /// Fills ddlKSId with the account's departments, indented by class_layer the same way the
        /// department edit page does. The first entry, "所有类别", has an empty value, which puts an
        /// empty ksid in the URL when chosen.
        /// </summary>
        private void TreeBind()
        {
            //取得网站编号
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            BLL.YY_KSGL bll = new BLL.YY_KSGL();

            DataTable dt = bll.GetList(model.id, 0);            
            ddlKSId.Items.Clear();
            ddlKSId.Items.Add(new ListItem("所有类别", ""));
            foreach (DataRow dr in dt.Rows)
            {
                string _id = dr["id"].ToString();
                int _parentId = int.Parse(dr["class_layer"].ToString());
                string _ksmc = dr["ksmc"].ToString().Trim();
                if (_parentId == 1)
                {
                    ddlKSId.Items.Add(new ListItem(_ksmc, _id));
                }
                else
                {
                    _ksmc = "├ " + _ksmc;
                    _ksmc = Utils.StringOfChar((_parentId - 1), "　") + _ksmc;
                    ddlKSId.Items.Add(new ListItem(_ksmc, _id));
                }
            }
        }
        #endregion

        #region 数据绑定方法==================================
        /// <summary>
        /// Restores the dropdown and the keyword box from the query so they match the list shown,
        /// then binds one page of results and builds the pager.
        /// </summary>
        private void RptBind(int _keshi_id, string _strWhere, string _orderby)
        {
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            page = MXRequest.GetQueryInt("page", 1);

            // The test and the query use the field keshi_id, while the selection uses the
            // parameter; Page_Load passes the same value to both.
            if (keshi_id > 0)
            {
                ddlKSId.SelectedValue = _keshi_id.ToString();
            }
            // Puts the keyword back in the box so that a search survives paging and redirects.
            txtKeywords.Text = keywords;

            SelraDex.BLL.YY_YYXXB bll = new SelraDex.BLL.YY_YYXXB();

            DataTable dt = bll.GetWCodeList(0, keshi_id, pageSize, page, _strWhere, _orderby, out totalCount).Tables[0];
            this.rptList1.DataSource = dt;
            this.rptList1.DataBind();

            txtPageNum.Text = pageSize.ToString();
            // The pager links carry ksid and keywords, with "__id__" as the slot for the page
            // number.
            string pageUrl = Utils.CombUrlTxt("yuyuepaiban.aspx", "ksid={0}&keywords={1}&page={2}", keshi_id.ToString(), keywords, "__id__"
               );

            this.PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, pageUrl, 8);
        }
        #endregion

        #region 组合SQL查询语句==========================
        /// <summary>
        /// Removes single quotes from the keyword, then limits rows to ysid values whose YY_Person
        /// entry has a zjname containing the keyword. For example, "王'" becomes "王" and the clause
        /// matches names that contain "王". An empty keyword adds nothing.
        /// </summary>
        protected string CombSqlTxt(string _keywords)
        {
            StringBuilder strTemp = new StringBuilder();
            _keywords = _keywords.Replace("'", "");
            if (!String.IsNullOrEmpty(_keywords))
            {
                strTemp.Append(" and ysid in (select id from  YY_Person where zjname like '%" + _keywords + "%')");
            }
            return strTemp.ToString();
        }
        #endregion

        #region 每页数量设置=================================
        /// <summary>
        /// Falls back to the given default (10 from Page_Load) unless the cookie holds a positive
        /// integer.
        /// </summary>
        private int GetPageSize(int _default_size)
        {
            int _pagesize;
            if (int.TryParse(Utils.GetCookie("yypbb_page_size"), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    return _pagesize;
                }
            }
            return _default_size;
        }
        //设置每页数量
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            // Saves only a positive size, then reloads from the first page with the current
            // filters.
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    Utils.WriteCookie("yypbb_page_size", _pagesize.ToString(), 43200);
                }
            }
            Response.Redirect(Utils.CombUrlTxt("yuyuepaiban.aspx", "ksid={0}&keywords={1}",
               keshi_id.ToString(), keywords.ToString()
               ));
        }
        #endregion

        #region 按照科室ID检索=================================
        protected void ddlKSId_SelectedIndexChanged(object sender, EventArgs e)
        {
            Response.Redirect(Utils.CombUrlTxt("yuyuepaiban.aspx", "ksid={0}&keywords={1}",
            ddlKSId.SelectedValue, keywords));
        }
        #endregion

        #region 搜索按钮=================================
        /// <summary>
        /// Keeps the current department, takes the new keyword from the textbox, and drops the page
        /// parameter so the search starts on the first page.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            Response.Redirect(Utils.CombUrlTxt("yuyuepaiban.aspx", "ksid={0}&keywords={1}",
            keshi_id.ToString(), txtKeywords.Text));
        }
        #endregion

        #region 批量删除操作=================================
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_yuyuepaiban", MXEnums.ActionEnum.Delete.ToString()); //检查权限
            int sucCount = 0;
            int errorCount = 0;
            SelraDex.BLL.YY_YYXXB bll = new SelraDex.BLL.YY_YYXXB();
            // Deletes each ticked row by the id in its hidden field. It counts the results of
            // Delete into successes and failures for the log entry and the message, then returns
            // to the list with the same filters.
            for (int i = 0; i < rptList1.Items.Count; i++)
            {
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

            AddAdminLog(MXEnums.ActionEnum.Delete.ToString(), "删除排版内容成功" + sucCount + "条，失败" + errorCount + "条"); //记录日志
            JscriptMsg("删除成功" + sucCount + "条，失败" + errorCount + "条！", Utils.CombUrlTxt("yuyuepaiban.aspx", "ksid={0}&keywords={1}", keshi_id.ToString(), keywords.ToString()), "Success");
        }

        #endregion
    }
}

/*
 * Lists the current account's questions and replies one page at a time, filtered by department
 * (ssks) and reply status (sslb). The filters and page number travel in the query string. Each
 * dropdown change, page-size change or bulk delete redirects back to this page with the filters
 * rebuilt, so Page_Load and RptBind always rebuild the list from the URL. The page size is kept in
 * the question_page_size cookie.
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

namespace SelraDex.Web.admin.questionreply
{
    public partial class questionreply : ManagePage
    {
        /// <summary>
        /// Department filter taken from the query string; it is empty when absent, which matches
        /// the "所有科室" entry.
        /// </summary>
        protected string ssks = string.Empty;
        /// <summary>
        /// Reply-status filter taken from the query string.
        /// </summary>
        protected string sslb = string.Empty;
        /// <summary>
        /// Set by RptBind before DataBind, because the ItemDataBound handler reads it while the
        /// rows are bound to build each edit link.
        /// </summary>
        protected int wid = 0;
        protected string prolistview = string.Empty;
        protected string keywords = string.Empty;
        protected int channel_id;
        /// <summary>
        /// totalCount is filled by GetWCodeList's out parameter and used to build the pager.
        /// </summary>
        protected int totalCount, page, pageSize;
        protected void Page_Load(object sender, EventArgs e)
        {
           
            ssks = MXRequest.GetQueryString("ssks");
            sslb = MXRequest.GetQueryString("sslb");
            
            // Falls back to 10 rows when the cookie is missing, non-numeric or not positive.
            pageSize = GetPageSize(10);
            prolistview = Utils.GetCookie("question_list_view");
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("wentihuifu", MXEnums.ActionEnum.View.ToString()); //检查权限
                BindCmb();
                // The first load sorts by createdate ascending and adds no extra where clause.
                RptBind(ssks, sslb, "", "createdate asc");
            }

            
        }

        #region 所属栏目下拉框
        /// <summary>
        /// "所有类型" means no status filter, and "未回复" is preselected. So a first visit without sslb
        /// shows only unanswered questions, because RptBind copies the dropdown value into sslb.
        /// </summary>
        private void BindCmb()
        {
            ddlCategoryId.Items.Add(new ListItem("所有类型", "所有类型"));
            ddlCategoryId.Items.Add(new ListItem("未回复", "未回复"));
            ddlCategoryId.Items.Add(new ListItem("已回复", "已回复"));
            ddlCategoryId.SelectedValue = "未回复";
            //取得网站编号
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            BLL.YY_KSGL bll = new BLL.YY_KSGL();
            // Uses the one-argument GetList, and every department is added flat with no
            // indentation.
            DataTable dt = bll.GetList(model.id);
            ddlSSKeshi.Items.Clear();
            ddlSSKeshi.Items.Add(new ListItem("所有科室", ""));

            foreach (DataRow dr in dt.Rows)
            {
                string _id = dr["id"].ToString();
                int _parentId = int.Parse(dr["class_layer"].ToString());
                string _ksmc = dr["ksmc"].ToString().Trim();

                ddlSSKeshi.Items.Add(new ListItem(_ksmc, _id));

            }
        }
        #endregion

        #region 数据绑定方法==================================
        /// <summary>
        /// Applies the query values to the dropdowns first, then reads the dropdowns back into the
        /// local ssks and sslb. The query, the pager links and the redirects therefore all use the
        /// same filter, including the default "未回复".
        /// </summary>
        private void RptBind(string ssks, string sslb, string _strWhere, string _orderby)
        {

            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            wid = model.id;
            page = MXRequest.GetQueryInt("page", 1);

            // The checks test the fields, but the assignments use the parameters of the same name,
            // which Page_Load passes from those fields.
            if (!string.IsNullOrEmpty(this.ssks))
            {
                ddlSSKeshi.SelectedValue = ssks.ToString();
            }
            if (!string.IsNullOrEmpty(this.sslb))
            {
                ddlCategoryId.SelectedValue = sslb.ToString();
            }
            BLL.YY_KSGL bll = new BLL.YY_KSGL();
          
          
            if (ddlSSKeshi.SelectedValue!="")
            {
                ssks = ddlSSKeshi.SelectedValue.ToString();
            }
            if (ddlCategoryId.SelectedValue != "所有类型")
            {
                sslb = ddlCategoryId.SelectedValue.ToString();
            }
            // Returns one page of rows, with the total row count given back through totalCount for
            // the pager.
            DataSet ds = bll.GetWCodeList(model.id, ssks, sslb, pageSize, page, _strWhere, _orderby, out totalCount);


            this.rptList.DataSource = ds;
            this.rptList.DataBind();

            Utils.WriteCookie("question_list_view", "Txt", 14400);
            txtPageNum.Text = pageSize.ToString();
            // "__id__" fills the page-number slot in the link template given to OutPageList, and
            // the filters stay in the template so paging keeps them.
            string pageUrl = Utils.CombUrlTxt("questionreply.aspx", "ssks={0}&sslb={1}&page={2}", ssks.ToString(), sslb.ToString(), "__id__"
               );

            this.PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, pageUrl, 8);
        }
        #endregion

        #region 组合SQL查询语句==========================
        /// <summary>
        /// Removes single quotes from the keyword and builds an " and (...)" clause that matches it
        /// against wx_openid, requestContent or reponseContent. An empty keyword gives an empty
        /// string.
        /// </summary>
        protected string CombSqlTxt(string _keywords)
        {
            StringBuilder strTemp = new StringBuilder();
            _keywords = _keywords.Replace("'", "");
            if (!String.IsNullOrEmpty(_keywords))
            {

                strTemp.Append(" and (wx_openid like  '%" + _keywords + "%'  or requestContent like '%" + _keywords + "%' or  reponseContent like '%" + _keywords + "%')");
            }
            return strTemp.ToString();
        }
        #endregion

        #region 每页数量设置=================================
        /// <summary>
        /// A cookie value such as "0", "-3" or "abc" is ignored and the default is returned.
        /// </summary>
        private int GetPageSize(int _default_size)
        {
            int _pagesize;
            if (int.TryParse(Utils.GetCookie("question_page_size"), out _pagesize))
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
            // Only a positive number is saved. Either way the page reloads with the current
            // filters and no page parameter.
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    Utils.WriteCookie("question_page_size", _pagesize.ToString(), 43200);
                }
            }
            Response.Redirect(Utils.CombUrlTxt("questionreply.aspx", "ssks={0}&sslb={1}",
               ssks.ToString(), sslb.ToString()
               ));
        }
        #endregion

        #region  RPT事件相关=====================================
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            int _id; //当前选定编辑的ID
           
            switch (e.CommandName)
            {
                case "toIndex":
                    _id = int.Parse(e.CommandArgument.ToString());
                     


                    break;

            }
        }
        #endregion

        #region 修饰符事件==================================
        protected void rptList_ItemDataBound1(object sender, RepeaterItemEventArgs e)
        {
            // Header and footer rows have no hlEdit or hidId controls, so only data rows are
            // handled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                HyperLink hlEdit = (HyperLink)e.Item.FindControl("hlEdit"); // 编辑链接   
                HiddenField hidId = (HiddenField)e.Item.FindControl("hidId"); // 信息编号
                // Builds the edit link from the account id stored by RptBind and the row id held
                // in the hidden field.
                hlEdit.NavigateUrl = "replyedit.aspx?wid=" + wid + "&id=" + hidId.Value;
                
            }

        }
        #endregion

        #region 按照栏目ID检索=================================
        /// <summary>
        /// Keeps the current department, takes the new status from the dropdown, and starts again
        /// from the first page.
        /// </summary>
        protected void ddlCategoryId_SelectedIndexChanged(object sender, EventArgs e)
        {
            Response.Redirect(Utils.CombUrlTxt("questionreply.aspx", "ssks={0}&sslb={1}",
                ssks.ToString(), ddlCategoryId.SelectedValue));
        }
        #endregion

        #region 科室检索=================================
        /// <summary>
        /// Choosing "所有科室" puts an empty ssks in the URL.
        /// </summary>
        protected void ddlSSKeshi_SelectedIndexChanged(object sender, EventArgs e)
        {
            Response.Redirect(Utils.CombUrlTxt("questionreply.aspx", "ssks={0}&sslb={1}",
                ddlSSKeshi.SelectedValue.ToString(), sslb.ToString()));
        }
        #endregion

        #region 批量删除=================================
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            ChkAdminLevel("wentihuifu", MXEnums.ActionEnum.Delete.ToString()); //检查权限
            int sucCount = 0;
            int errorCount = 0;
            BLL.YY_KSGL bll = new BLL.YY_KSGL();
            // rptList2 ends up referring to rptList itself, so the loop reads the checkboxes that
            // were just posted back.
            Repeater rptList2 = new Repeater();
            rptList2 = rptList;
            for (int i = 0; i < rptList2.Items.Count; i++)
            {
                // Each row's id comes from its hidden field, and only ticked rows are passed to
                // Deletehf. Successes and failures are counted separately for the log and the
                // message.
                int _id = Convert.ToInt32(((HiddenField)rptList2.Items[i].FindControl("hidId")).Value);
                CheckBox cb = (CheckBox)rptList2.Items[i].FindControl("chkId");
                if (cb.Checked)
                {
                    if (bll.Deletehf(_id))
                    {
                        sucCount += 1;
                    }
                    else
                    {
                        errorCount += 1;
                    }
                }
            }

            AddAdminLog(MXEnums.ActionEnum.Delete.ToString(), "删除内容成功" + sucCount + "条，失败" + errorCount + "条"); //记录日志
            JscriptMsg("删除成功" + sucCount + "条，失败" + errorCount + "条！", Utils.CombUrlTxt("questionreply.aspx", "ssks={0}&sslb={1}", ssks.ToString(), sslb.ToString()), "Success");
        }

        #endregion
    }
}

/*
 * Admin list of articles for a fixed channel (1) and category (402), with keyword and flag
 * filters, paging, and text or image views. Page_Load reads the query string and cookies, then
 * binds the list on the first request. Filter, view and page-size changes store their state in the
 * URL or in cookies and redirect back, so the next GET rebinds with it. Row commands, sort saving
 * and deletion act on the rows of the repeater chosen by the view cookie, then rebind or redirect.
 * CombSqlTxt builds the WHERE fragment used by every rebind.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;

namespace SelraDex.Web.sytaren.wdaozhen
{
    public class tongzhigonggaolist : SelraDex.Web.UI.ManagePage
    {
        protected string channel_name = string.Empty;
        protected string property = string.Empty;
        protected string keywords = string.Empty;
        /// <summary>
        /// channel_id and category_id are fixed in Page_Load; totalCount is filled by the paged
        /// query in RptBind.
        /// </summary>
        protected int channel_id, totalCount, page, pageSize, category_id;
        /// <summary>
        /// Value of the view cookie, which chooses the repeater both when binding and when saving
        /// or deleting.
        /// </summary>
        protected string prolistview = string.Empty;
        protected HtmlForm form1;
        protected LinkButton btnSave;
        protected LinkButton btnDelete;
        protected DropDownList ddlProperty;
        protected TextBox txtKeywords;
        protected LinkButton lbtnSearch;
        protected LinkButton lbtnViewImg;
        protected LinkButton lbtnViewTxt;
        protected Repeater rptList1;
        protected Repeater rptList2;
        protected TextBox txtPageNum;
        protected HtmlGenericControl PageContent;
        protected void Page_Load(object sender, EventArgs e)
        {
            // These values are set here rather than read from the query string, although the URLs
            // built below carry them.
            channel_id = 1;
            category_id = 402;
            keywords = MXRequest.GetQueryString("keywords");
            property = MXRequest.GetQueryString("property");
            page = MXRequest.GetQueryInt("page", 1);
            if (channel_id == 0)
            {
                JscriptMsg("频道参数不正确！", "back", "Error");
                return;
            }
             channel_name = new SelraDex.BLL.channel().GetChannelName(channel_id);
            // Page size comes from a cookie, with 10 as the fallback.
            pageSize = GetPageSize(10); //每页数量
            prolistview = Utils.GetCookie("tongzhigonggao_list_view");
            // Binding and the View check run only on the first GET; postback handlers either
            // rebind or redirect.
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_tongzhigonggao", MXEnums.ActionEnum.View.ToString()); //检查权限
                // For example, keywords "flu" and property "isTop" give "id>0 and title like
                // '%flu%' and is_top=1".
                RptBind(channel_id,category_id, "id>0" + CombSqlTxt(keywords, property), "sort_id asc,add_time desc,id desc");
            }
        }
        #region 数据绑定=================================
        private void RptBind(int _channel_id, int _category_id, string _strWhere, string _orderby)
        {
            // The current WeChat account's id limits the list to that account's articles.
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
        
            ddlProperty.SelectedValue = property;
            txtKeywords.Text = keywords;

            SelraDex.BLL.article bll = new SelraDex.BLL.article();
            // Returns one page of rows and sets totalCount to the full match count for the pager.
            DataSet ds = bll.GetWCodeList(model.id, _channel_id, _category_id, pageSize, page, _strWhere , _orderby, out totalCount);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                int topNum, i;
                DataRow dr;
                topNum = ds.Tables[0].Rows.Count;
                for (i = 0; i < topNum; i++)
                {
                    dr = ds.Tables[0].Rows[i];
                    // Rewrites link_url as HTML: an external link is tagged [外], and an empty one
                    // becomes the local detail URL tagged [本]; for example, wid 5 and id 12 give
                    // site/detail.aspx?wid=5&aid=12.
                    string link_url = MyCommFun.ObjToStr(dr["link_url"]);
                    if (link_url.Length > 0)
                    {
                        dr["link_url"] = "<span class=\"lianjie_wai\">[外]</span> <a href=\"javascript:;\">" + link_url + "</a>";
                    }
                    else
                    {
                        dr["link_url"] = "<span class=\"lianjie_ben\">[本]</span> <a href=\"javascript:;\">" + MyCommFun.getWebSite() + "/detail.aspx?wid=" + MyCommFun.ObjToStr(dr["wid"]) + "&aid=" + dr["id"] + "</a>";
                    }
                }
                // Commits the rewritten values so the rows no longer show as modified when they
                // are bound.
                ds.AcceptChanges();
            }
            // "Img" shows rptList2; any other value, including a missing cookie, shows rptList1
            // and rewrites the cookie as "Txt".
            switch (prolistview)
            {
                case "Img":
                    rptList1.Visible = false;
                    rptList2.DataSource = ds;
                    rptList2.DataBind();
                    Utils.WriteCookie("tongzhigonggao_list_view", "Img", 14400);
                    break;
                default:
                    rptList2.Visible = false;
                    rptList1.DataSource = ds;
                    rptList1.DataBind();
                    Utils.WriteCookie("tongzhigonggao_list_view", "Txt",14400);
                    break;
            }
            txtPageNum.Text = pageSize.ToString();

            // "__id__" stays in the URL as the slot that OutPageList fills with each page number.
            string pageUrl = Utils.CombUrlTxt("tongzhigonggaolist.aspx", "channel_id={0}&category_id={1}&keywords={2}&property={3}&page={4}", _channel_id.ToString(), _category_id.ToString(), keywords, property, "__id__");
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, pageUrl, 8);
        }
        #endregion

        #region 组合sql=================================
        /// <summary>
        /// Apostrophes are removed from the keywords before they go into the LIKE literal; an
        /// unknown property adds no condition.
        /// </summary>
        protected string CombSqlTxt(string _keywords, string _property)
        {
            StringBuilder strTemp = new StringBuilder();
            _keywords = _keywords.Replace("'", "");
            if (!string.IsNullOrEmpty(_keywords))
                strTemp.Append(" and title like '%" + _keywords + "%'");
            if (!string.IsNullOrEmpty(_property))
            {
                switch (_property)
                {
                    case "isLock":
                        strTemp.Append(" and is_lock=1");
                        break;
                    case "unIsLock":
                        strTemp.Append(" and is_lock=0");
                        break;
                    case "isMsg":
                        strTemp.Append(" and is_msg=1");
                        break;
                    case "isTop":
                        strTemp.Append(" and is_top=1");
                        break;
                    case "isRed":
                        strTemp.Append(" and is_red=1");
                        break;
                    case "isHot":
                        strTemp.Append(" and is_hot=1");
                        break;
                    case "isSlide":
                        strTemp.Append(" and is_slide=1");
                        break;
                }
            }
            return strTemp.ToString();
        }
        #endregion

        #region 获得每页数量=================================
        /// <summary>
        /// A non-numeric, zero or negative cookie value falls back to the default; the cookie name
        /// "article_page_size" is shared with the page-size handler below.
        /// </summary>
        private int GetPageSize(int _default_size)
        {
            int _pagesize;
            if (int.TryParse(Utils.GetCookie("article_page_size"), out _pagesize))
            {
                if (_pagesize > 0)
                    return _pagesize;
            }
            return _default_size;
        }
        #endregion

        #region 数据绑定=================================
        /// <summary>
        /// Needs Edit permission; each command flips one 0/1 flag on the row's article (for
        /// example, is_top 1 becomes 0), then the list is rebound with the current filters.
        /// </summary>
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            ChkAdminLevel("weixin_tongzhigonggao", MXEnums.ActionEnum.Edit.ToString()); //检查权限
            // The article id comes from the hidden field in the repeater item that raised the
            // command.
            int id = Convert.ToInt32(((HiddenField)e.Item.FindControl("hidId")).Value);
            SelraDex.BLL.article bll = new SelraDex.BLL.article();
            SelraDex.Model.article model = bll.GetModel(id);
            switch (e.CommandName)
            {
                case "lbtnIsMsg": //留言
                    if (model.is_msg == 1)
                        bll.UpdateField(id, "is_msg=0");
                    else
                        bll.UpdateField(id, "is_msg=1");
                    break;
                case "lbtnIsTop": //置顶
                    if (model.is_top == 1)
                        bll.UpdateField(id, "is_top=0");
                    else
                        bll.UpdateField(id, "is_top=1");
                    break;
                case "lbtnIsRed": //推荐
                    if (model.is_red == 1)
                        bll.UpdateField(id, "is_red=0");
                    else
                        bll.UpdateField(id, "is_red=1");
                    break;
                case "lbtnIsHot": //热点
                    if (model.is_hot == 1)
                        bll.UpdateField(id, "is_hot=0");
                    else
                        bll.UpdateField(id, "is_hot=1");
                    break;
                case "lbtnIsSlide": //幻灯
                    if (model.is_slide == 1)
                        bll.UpdateField(id, "is_slide=0");
                    else
                        bll.UpdateField(id, "is_slide=1");
                    break;
            }
            RptBind(channel_id, category_id, "id>0" + CombSqlTxt(keywords, property), "sort_id asc,add_time desc,id desc");
        }
        #endregion

        #region 搜索=================================
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Redirects without a page parameter, so a new search starts at page 1.
            Response.Redirect(Utils.CombUrlTxt("tongzhigonggaolist.aspx", "channel_id={0}&category_id={1}&keywords={2}&property={3}", channel_id.ToString(), category_id.ToString(), txtKeywords.Text, property));
        }
        #endregion

        #region 属性筛选=================================
        protected void ddlCategoryId_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the URL with the fixed category and the current filters.
            Response.Redirect(Utils.CombUrlTxt("tongzhigonggaolist.aspx", "channel_id={0}&category_id={1}&keywords={2}&property={3}", channel_id.ToString(), category_id.ToString(), keywords, property));
        }
        protected void ddlProperty_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the property filter changes; the keywords are kept.
            Response.Redirect(Utils.CombUrlTxt("tongzhigonggaolist.aspx", "channel_id={0}&category_id={1}&keywords={2}&property={3}", channel_id.ToString(), category_id.ToString(), keywords, ddlProperty.SelectedValue));
        }
        #endregion

        #region 显示方式切换=================================
        protected void lbtnViewTxt_Click(object sender, EventArgs e)
        {
            // The view choice is stored in the cookie before the redirect, so the next load reads
            // it; the current page is kept.
            Utils.WriteCookie("tongzhigonggao_list_view", "Txt",14400);
            Response.Redirect(Utils.CombUrlTxt("tongzhigonggaolist.aspx", "channel_id={0}&category_id={1}&keywords={2}&property={3}&page={4}", channel_id.ToString(), category_id.ToString(), keywords, property, page.ToString()));
        }
        protected void lbtnViewImg_Click(object sender, EventArgs e)
        {
            // Same as the text view handler, storing "Img".
            Utils.WriteCookie("tongzhigonggao_list_view", "Img", 14400);
            Response.Redirect(Utils.CombUrlTxt("tongzhigonggaolist.aspx", "channel_id={0}&category_id={1}&keywords={2}&property={3}&page={4}", channel_id.ToString(), category_id.ToString(), keywords, property, page.ToString()));
        }
        #endregion

        #region 每页显示数量=================================
        /// <summary>
        /// Only a positive integer is stored; other input leaves the cookie as it was, and the
        /// redirect drops the page parameter.
        /// </summary>
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                    Utils.WriteCookie("article_page_size", _pagesize.ToString(), 43200);
            }
            Response.Redirect(Utils.CombUrlTxt("tongzhigonggaolist.aspx", "channel_id={0}&category_id={1}&keywords={2}&property={3}", channel_id.ToString(), category_id.ToString(), keywords, property));
        }
        #endregion

        #region 底部操作按钮=================================
        /// <summary>
        /// Needs Edit permission; prolistview was already read from the cookie in Page_Load, and
        /// "Txt" selects rptList1 while anything else selects rptList2.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_tongzhigonggao", MXEnums.ActionEnum.Edit.ToString()); //检查权限
            SelraDex.BLL.article bll = new SelraDex.BLL.article();
            Repeater rptL = new Repeater();
            switch (prolistview)
            {
                case "Txt":
                    rptL = rptList1;
                    break;
                default:
                    rptL = rptList2;
                    break;
            }
            //保存排序
            for (int i = 0; i < rptL.Items.Count; i++)
            {
                int id = Convert.ToInt32(((HiddenField)rptL.Items[i].FindControl("hidId")).Value);

                int sort_id;
                // A blank or non-numeric sort value is saved as 99.
                if (!int.TryParse(((TextBox)rptL.Items[i].FindControl("txtSortId")).Text.Trim(), out sort_id))
                    sort_id = 99;

                // Each row is updated on its own, so a failure partway through leaves the earlier
                // rows already saved.
                bll.UpdateField(id, "sort_id=" + sort_id.ToString());
            }

            // Logs the save, then shows a message that returns to the list with the current
            // filters.
            AddAdminLog(MXEnums.ActionEnum.Edit.ToString(), "保存" + channel_name + "频道内容排序");
            JscriptMsg("保存排序成功啦！", Utils.CombUrlTxt("tongzhigonggaolist.aspx", "channel_id={0}&category_id={1}&keywords={2}&property={3}", channel_id.ToString(), category_id.ToString(), keywords, property), "Success");
        }
        /// <summary>
        /// Needs Delete permission; only checked rows are deleted, and successes and failures are
        /// counted separately for the log and the message.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_tongzhigonggao", MXEnums.ActionEnum.Delete.ToString()); //检查权限
            int sucCount = 0;
            int errorCount = 0;
            SelraDex.BLL.article bll = new SelraDex.BLL.article();
            Repeater rptL = new Repeater();
            switch (prolistview)
            {
                case "Txt":
                    rptL = rptList1;
                    break;
                default:
                    rptL = rptList2;
                    break;
            }
            for (int i = 0; i < rptL.Items.Count; i++)
            {
                int id = Convert.ToInt32(((HiddenField)rptL.Items[i].FindControl("hidId")).Value);
                CheckBox cb = (CheckBox)rptL.Items[i].FindControl("chkId");
                if (cb.Checked)
                {
                    if (bll.Delete(id))
                    {
                        sucCount += 1;
                    }
                    else
                    {
                        errorCount += 1;
                    }
                }
            }

            AddAdminLog(MXEnums.ActionEnum.Delete.ToString(), "删除" + channel_name + "频道内容成功" + sucCount + "条，失败" + errorCount + "条");
            JscriptMsg("删除成功" + sucCount + "条，失败" + errorCount + "条！", Utils.CombUrlTxt("tongzhigonggaolist.aspx", "channel_id={0}&category_id={1}&keywords={2}&property={3}", channel_id.ToString(), category_id.ToString(), keywords, property), "Success");
        }
        #endregion
    }
}

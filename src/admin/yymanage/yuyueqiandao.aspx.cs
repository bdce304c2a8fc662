/*
 * Check-in page for today's appointments. It lists appointment rows whose shijian equals the
 * server's current date, filtered by department and doctor name. The search box instead takes a
 * card number and looks up today's records for that card. With no match it shows an error. When
 * the matches span more than one appointment it opens yuyueqiandaolist.aspx with the card number.
 * With exactly one appointment it opens the edit page for one of that appointment's records. The
 * page size comes from the same cookie that kspbblist.aspx uses.
 */
using System;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.DBUtility;
using SelraDex.BLL;

namespace SelraDex.Web.admin.yymanage
{
    public partial class yuyueqiandao : SelraDex.Web.UI.ManagePage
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
            // The department id comes from the "ksid" key here, and the same key is used in every
            // rebuilt URL.
            keshi_id = MXRequest.GetQueryInt("ksid");
            keywords = MXRequest.GetQueryString("keywords");
            pageSize = GetPageSize(10);

            if (!Page.IsPostBack)
            {
                // This checks the view permission under the yuyueqiandao right, which
                // yuyueqiandaolist.aspx also checks.
                ChkAdminLevel("weixin_yuyueqiandao", MXEnums.ActionEnum.View.ToString());
                TreeBind();

                // shijian is compared as text in yyyy-MM-dd form against the server clock, so only
                // today's appointments appear, sorted by time.
                RptBind(keshi_id, "id>0  and shijian='" + DateTime.Now.ToString("yyyy-MM-dd") + "'" + CombSqlTxt(keywords),
                 "shijian asc,ksid desc");
            }
        }

        #region 绑定科室类型列表=================================
        /// <summary>
        /// Builds the same indented department dropdown as kspbblist.aspx; the first item's empty
        /// value means all departments.
        /// </summary>
        private void TreeBind()
        {
            var model = GetWeiXinCode();
            SelraDex.BLL.YY_KSGL bll = new SelraDex.BLL.YY_KSGL();


            DataTable dt = bll.GetList(model.id, 0);

            this.ddlKSId.Items.Clear();
            this.ddlKSId.Items.Add(new ListItem("所有科室类别", ""));
            string Id;
            int ClassLayer; string b;
            foreach (DataRow dr in dt.Rows)
            {
                Id = dr["id"].ToString();
                // class_layer must hold an integer, or int.Parse throws during the page load.
                ClassLayer = int.Parse(dr["class_layer"].ToString());
                b = dr["ksmc"].ToString().Trim();
                if (ClassLayer == 1)
                {
                    this.ddlKSId.Items.Add(new ListItem(b, Id));

                }
                else
                {
                    b = "├ " + b;
                    // The indent count is ClassLayer - 1, so a layer-2 row gets a count of 1 ahead
                    // of its "├ " marker.
                    b = Utils.StringOfChar(ClassLayer - 1, "　") + b;
                    this.ddlKSId.Items.Add(new ListItem(b, Id));//二级类别
                }

            }

        }

        #endregion

        private void RptBind(int _keshi_id, string _strWhere, string _orderby)
        {
            var model = GetWeiXinCode();
            page = MXRequest.GetQueryInt("page", 1);
            if (keshi_id > 0)
            {
                // This has to run after TreeBind, because the value must already exist among the
                // dropdown's items.
                this.ddlKSId.SelectedValue = _keshi_id.ToString();
            }
            txtKeywords.Text = keywords;
            //绑定列表
            SelraDex.BLL.YY_YYXXB bll = new SelraDex.BLL.YY_YYXXB();
            // Unlike kspbblist.aspx, 0 is passed as the first argument instead of model.id.
            DataTable dt = bll.GetWCodeList(0, keshi_id, pageSize, page, _strWhere, _orderby, out totalCount).Tables[0];
            this.rptList1.DataSource = dt;
            this.rptList1.DataBind();

            this.txtPageNum.Text = pageSize.ToString();

            //绑定页码
            string _pageUrl = Utils.CombUrlTxt("yuyueqiandao.aspx", "ksid={0}&keywords={1}&page={2}",
                  keshi_id.ToString(), keywords, "__id__");
            // _pageUrl keeps __id__ in the page slot, and OutPageList fills it in for each page
            // link.
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, _pageUrl, 8);
        }

        #region 组合SQL查询语句==============================
        /// <summary>
        /// 组合SQL查询语句
        /// </summary>
        protected string CombSqlTxt(string _keywords)
        {
            StringBuilder strTemp = new StringBuilder();
            // Quotes are stripped, and the keyword is matched against doctor names in YY_Person
            // through a subquery on ysid.
            _keywords = _keywords.Replace("'", "");
            if (!string.IsNullOrEmpty(_keywords))
            {
                strTemp.Append(" and ysid in (select id from  YY_Person where zjname like '%" + _keywords + "%')");//医生
            }

            return strTemp.ToString();
        }
        #endregion

        /// <summary>
        /// 返回每页数量
        /// </summary>
        private int GetPageSize(int _default_size)

        {
            int _pagesize;
            // The size is shared with kspbblist.aspx through the yypbb_page_size cookie;
            // non-positive or missing values give the default.
            if (int.TryParse(Utils.GetCookie("yypbb_page_size"), out _pagesize))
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
                    // Only positive sizes are stored; the redirect below then drops the page
                    // parameter, so the list starts at page 1.
                    Utils.WriteCookie("yypbb_page_size", _pagesize.ToString(), 43200);
                }
            }
            Response.Redirect(Utils.CombUrlTxt("yuyueqiandao.aspx", "ksid={0}&keywords={1}",
                keshi_id.ToString(),keywords.ToString()));
        }

        protected void ddlKSId_SelectedIndexChanged(object sender, EventArgs e)
        {
            Response.Redirect(Utils.CombUrlTxt("yuyueqiandao.aspx", "ksid={0}&keywords={1}",
               ddlKSId.SelectedValue, keywords));
        }
        protected void btnSearch_Click(object sender, EventArgs e)
        {

            // Quotes in the card number are doubled here rather than stripped. The query counts
            // distinct appointments (yyxxid), not records, so two of today's records under one
            // appointment still yield one row.
            string sqltext = " SELECT     distinct a.yyxxid FROM         dbo.YY_YYJLB as a,YY_YYXXB as b where a.yyxxid=b.id and a.cardno='" + txtKeywords.Text.Trim().Replace("'", "''") + "' and b.shijian='" + DateTime.Now.ToString("yyyy-MM-dd") + "'";

            System.Data.DataTable dt = DbHelperSQL.Query(sqltext).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // More than one distinct appointment today sends the card to the list page.
                if (dt.Rows.Count > 1)
                {
                    //跳转到卡号列表
                    Response.Redirect("yuyueqiandaolist.aspx?cardno=" + txtKeywords.Text.Trim());
                }
                else
                {
                    //跳转取到真个预约信息
                    string sqltext2 = " SELECT    a.* FROM         dbo.YY_YYJLB as a,YY_YYXXB as b where a.yyxxid=b.id and a.cardno='" + txtKeywords.Text.Trim().Replace("'", "''") + "' and b.shijian='" + DateTime.Now.ToString("yyyy-MM-dd") + "'";

                    // Fetches the records for the single appointment; the query has no ORDER BY,
                    // so the database decides which record is Rows[0].
                    System.Data.DataTable dt2 = DbHelperSQL.Query(sqltext2).Tables[0];

                    // Response.Redirect ends the request here, so nothing after it runs.
                    Response.Redirect("yuyueqiandaoedit.aspx?action=Edit&id=" + dt2.Rows[0]["id"].ToString());
                }
            }
            else
            {
                // "back" makes the message return to the previous page.
                JscriptMsg("没有找到卡号【" + txtKeywords.Text + "】的当天预约记录！", "back", "Error");
                return;
            }
        }






    }
}

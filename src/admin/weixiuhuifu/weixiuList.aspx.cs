/*
 * Shows the wx_weixiu_log rows whose wid matches the wid request value in the rptList repeater,
 * ordered by isreply and then createdate. The first request binds every matching row, and changing
 * txtPageNum rebinds the same query limited to that many rows. The page size is read from a cookie
 * on every load. CombSqlTxt builds an optional keyword fragment over the log's columns.
 */
namespace SelraDex.Web.admin.weixiuhuifu
{
	using System;
	using System.Data;
	using System.Text;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SelraDex.Common;
	using SelraDex.DBUtility;

	public class weixiuList : System.Web.UI.Page
	{	
		protected int totalCount;
		protected int page;
		protected int pageSize;
		protected int wid = 0;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Repeater rptList;
        protected TextBox txtPageNum;
        protected HtmlGenericControl PageContent;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // GetPageSize falls back to 10 when the cookie is missing, is not a number or is not
            // positive; a cookie of "25" gives 25, and "0" gives 10.
            pageSize = GetPageSize(10); //每页数量
            if (!Page.IsPostBack)
            {
                RptBind();
            }
		}
		/// <summary>
		/// 组合查询条件
		/// </summary>
		/// <param name="_keywords"></param>
		/// <returns></returns>
		protected string CombSqlTxt(string _keywords)
		{
			StringBuilder strTemp = new StringBuilder();
			// Quotes are removed before the emptiness check, so input made only of quotes returns
			// an empty fragment; a null argument throws here.
			_keywords=_keywords.Replace("'","");
			if (!string.IsNullOrEmpty(_keywords))
			{
				// The fragment starts with " and", so it has to follow an existing condition; it
				// matches the keyword anywhere in wx_openid, requestContent or reponseContent.
				strTemp.Append(" and (wx_openid like  '%" + _keywords + "%'  or requestContent like '%"+_keywords+"%' or  reponseContent like '%"+_keywords+"%')");				
			}
            return strTemp.ToString();
		}

        #region 得到每页显示数量=================================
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
		
		protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "toIndex":
					{
						int id = int.Parse(e.CommandArgument.ToString());
						break;
					}				
			}
		}
		protected void rptList_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				HyperLink hlEdit = e.Item.FindControl("hlEdit") as HyperLink;
				HiddenField hidId = e.Item.FindControl("hidId") as HiddenField;
			}
		}

        #region 数据绑定=================================
        private void RptBind()
        {
            wid = MyCommFun.RequestInt("wid");
            DataTable dt = DbHelperSQL.Query("select * from wx_weixiu_log where wid=" + wid + " order by isreply,createdate").Tables[0]; 
            rptList.DataSource = dt;
            rptList.DataBind();
        }
        #endregion

        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            wid = MyCommFun.RequestInt("wid");
            // Example: "5" selects the first five rows in the same order; a result of 0 from
            // StrToInt produces TOP 0 and an empty list.
            DataTable dt = DbHelperSQL.Query("select top " + Utils.StrToInt(txtPageNum.Text.Trim(), 0) + " * from wx_weixiu_log where wid=" + wid +" order by isreply,createdate").Tables[0]; 
            rptList.DataSource = dt;
            rptList.DataBind();
        }

	}
}

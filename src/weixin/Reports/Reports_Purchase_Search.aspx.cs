/*
 * Builds a search form for purchase reports. On the first request both dates default to today, and
 * the drop-down is filled with a "全部项目" entry followed by each distinct material name recorded for
 * the wid from the query string. Pressing query redirects to Reports_Purchase.aspx with wid, the
 * two dates with zero-padded month and day, and the selected item's text URL-encoded.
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
using SelraDex.DBUtility;
namespace SelraDex.Web.weixin.Reports
{
    public partial class Reports_Purchase_Search : System.Web.UI.Page
    {
        protected int wid = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // wid is read on every request, so the redirect in btnDone_Click gets it on postback
            // as well.
            wid = MyCommFun.RequestInt("wid");
            if (!IsPostBack)
            {
                //初始化日期
                startDate.Value = System.DateTime.Now.ToString("yyyy-MM-dd");
                endDate.Value = System.DateTime.Now.ToString("yyyy-MM-dd");
                //绑定项目
                string sql = @"SELECT distinct Material_Name FROM [dbo].[wx_BossReports_Purchase] where wid=" + wid;
                DataTable dt = DbHelperSQL.Query(sql).Tables[0];
                //注入【全部项目】
                DataTable dtnew = new DataTable();
                DataColumn dc2 = new DataColumn();
                dc2.ColumnName = "Material_Id";
                DataColumn dc = new DataColumn();
                dc.ColumnName = "Material_Name";
                dtnew.Columns.Add(dc2);
                dtnew.Columns.Add(dc);

                DataRow zhuru = dtnew.NewRow();
                zhuru["Material_Id"] = "全部项目";
                zhuru["Material_Name"] = "全部项目";
                dtnew.Rows.Add(zhuru);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow newdr = dtnew.NewRow();
                        // The name is used as both value and text, so the list has no separate
                        // material id.
                        newdr["Material_Id"] = dt.Rows[i]["Material_Name"].ToString();
                        newdr["Material_Name"] = dt.Rows[i]["Material_Name"].ToString();
                        dtnew.Rows.Add(newdr);
                    }

                }

                DropDownListItems.DataSource = dtnew;
                DropDownListItems.DataTextField = "Material_Name";
                DropDownListItems.DataValueField = "Material_Id";
                DropDownListItems.DataBind();

            }
        }
        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDone_Click(object sender, EventArgs e)
        {
            // The redirect uses the selected item's text, not its value. The two are always equal
            // here.
            Response.Redirect("Reports_Purchase.aspx?wid=" + wid + "&t1=" + DateDeal(startDate.Value) + "&t2=" + DateDeal(endDate.Value) + "&item=" + HttpUtility.UrlEncode(DropDownListItems.SelectedItem.Text));
        }
        /// <summary>
        /// 日期转换:将页面获取的日期转换为符合数据库查询的日期
        /// </summary>
        /// <param name="Date"></param>
        /// <returns></returns>
        public string DateDeal(string Date)
        {
            string[] date = Date.Split('-');
            if (date.Length < 3)
            {
                return Date;
            }
            if (date[1].Length < 2)
            {
                date[1] = "0" + date[1];
            }
            if (date[2].Length < 2)
            {
                date[2] = "0" + date[2];
            }
            return date[0] + "-" + date[1] + "-" + date[2];
        }
    }
}

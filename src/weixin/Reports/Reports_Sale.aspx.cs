/*
 * Sums the rows of wx_BossReports_Sale per Material_Name for a wid and a date range. The range and
 * an item filter come from the t1, t2 and item request parameters. The result is written into two
 * labels as raw table-row markup: one row per name, plus a grand-total row. Page_Load reads the
 * parameters and binds on every request, including postbacks. Both event handlers rebind with the
 * same values, so the output depends only on the request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using SelraDex.Common;

using SelraDex.DBUtility;

namespace SelraDex.Web.weixin.Reports
{
    public class Reports_Sale : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Label lblHJ;
        protected Label lblInfo;
        protected int wid = 0;
        protected string stratDate = "";
        protected string endDate = "";
        protected string item = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            stratDate = MyCommFun.RequestParam("t1").ToString();
            endDate = MyCommFun.RequestParam("t2").ToString();
            item = MyCommFun.RequestParam("item").ToString();
            wid = MyCommFun.RequestInt("wid");

            // Binding runs outside any IsPostBack check, so a postback queries again before its
            // event handler does the same.
            DataBind(wid.ToString(), stratDate, endDate, item);
 
        }

        protected void btnSearch_OnClick(object sender, EventArgs e)
        {
            DataBind(wid.ToString(), stratDate, endDate, item);
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="wid"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="item"></param>
        public void DataBind(string wid, string startDate, string endDate, string item)
        {
            string htmlstr = "";
            int intHJ=0;
            double douHJ = 0;
            // wid is text produced from an int, and single quotes in the dates are doubled.
            string sql = "SELECT Material_Name,SUM(Num) AS Num,SUM(Money) AS Money FROM wx_BossReports_Sale where wid=" + wid + " and Date between '" + (startDate ?? "").Replace("'", "''") + "' and '" + (endDate ?? "").Replace("'", "''") + "'";
            // Any value other than the all-items text becomes a prefix match. For example, "A"
            // matches every name that starts with A.
            if (item != "全部项目")
            {
                sql = sql + " and Material_Name like '" + (item ?? "").Replace("'", "''") + "%'";
            }
            sql = sql + " GROUP BY Material_Name";
            DataTable dt = DbHelperSQL.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    intHJ+= Convert.ToInt32(dt.Rows[i]["Num"].ToString());
                    douHJ+= Convert.ToDouble(dt.Rows[i]["Money"].ToString());
                    htmlstr = htmlstr + "<tr><td>" + dt.Rows[i]["Material_Name"].ToString() + "</td><td>" + dt.Rows[i]["Num"].ToString() + "</td><td>" + dt.Rows[i]["Money"].ToString() + "</td></tr>";
                }
                lblInfo.Text = htmlstr;
                lblHJ.Text = "<tr><td>"+intHJ+"</td><td>"+douHJ+"</td></tr>";
            }
            else
            {
                // With no rows, a placeholder row and zero totals are shown.
                lblInfo.Text = "<tr><td>无数据记录</td><td>无数据记录</td><td>无数据记录</td><td>无数据记录</td></tr>";
                lblHJ.Text = "<tr><td>0</td><td>0</td></tr>";
            }
             
        }

        protected void txtBirthday_TextChanged(object sender, EventArgs e)
        {
            DataBind(wid.ToString(), stratDate, endDate, item);
        }
}
}

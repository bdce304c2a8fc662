/*
 * Shows income and expense per item for one account over a date range. Every request, postbacks
 * included, reads wid, t1, t2 and item from the request and rebuilds the table; the two event
 * handlers just run that again with the same values. DataBind groups wx_BossReports_Summary rows
 * by ItemName, writes one HTML row per item into lblInfo and puts a row of overall totals into
 * lblHJ.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex;
using SelraDex.BLL;
using System.Data;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.DBUtility;


namespace SelraDex.Web.weixin.Reports
{
    public partial class Reports_Summary : System.Web.UI.Page
    {
        protected int wid = 0;
        protected string stratDate = "";
        protected string endDate = "";
        protected string item = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            stratDate = MyCommFun.RequestParam("t1").ToString();    //起始时间
            endDate = MyCommFun.RequestParam("t2").ToString();      //结束时间
            item = MyCommFun.RequestParam("item").ToString();      //项目
            wid = MyCommFun.RequestInt("wid");
           DataBind(wid.ToString(), stratDate, endDate, item);
        }

        protected void txtBirthday_TextChanged(object sender, EventArgs e)
        {
            DataBind(wid.ToString(), stratDate, endDate, item);
        }

        protected void btnSearch_OnClick(object sender, EventArgs e)
        {
            DataBind(wid.ToString(), stratDate, endDate, item);
        }

        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal, so a'b
            // becomes a''b; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        public void DataBind(string wid,string startDate,string endDate,string item)
        {
            
           string sb = "";
           double sumIn = 0;
           double sumOut = 0;

            string sql = "SELECT ItemName ,SUM(Money_In) AS Money_In,SUM(Money_Out) AS Money_Out FROM wx_BossReports_Summary where wid=" + wid + " and Date between '" + SqlText(startDate) + "' and '" + SqlText(endDate) + "'";
            // The literal 全部项目 means no item filter. Any other value is a prefix match, so item
            // "X" also matches "X1".
            if (item != "全部项目")
            {
                sql += " and ItemName like '" + SqlText(item) + "%'";
            }
            sql += " GROUP BY ItemName";
            DataTable dt = DbHelperSQL.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Running totals across all groups. The table cells keep the database text,
                    // while the totals row prints the double values.
                    sumIn = sumIn + Convert.ToDouble(dt.Rows[i]["Money_In"].ToString());
                    sumOut= sumOut + Convert.ToDouble(dt.Rows[i]["Money_Out"].ToString());
                    sb = sb + "<tr><td>" + dt.Rows[i]["ItemName"].ToString() + "</td><td>" + dt.Rows[i]["Money_In"].ToString()
                        + "</td><td>" + dt.Rows[i]["Money_Out"].ToString() + "</td></tr>";
                }
                lblInfo.Text = sb;
                lblHJ.Text = "<tr><td>" + sumIn + "</td><td>" + sumOut + "</td></tr>";
            }
            else
            {
                lblInfo.Text = "<tr><td>无数据记录</td><td>无数据记录</td><td>无数据记录</td><td>无数据记录</td></tr>";
                lblHJ.Text = "<tr><td>0</td><td>0</td></tr>";
            }

        }
    }
}

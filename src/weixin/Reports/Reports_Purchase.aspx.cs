/*
 * Produces a purchase summary per material for one wid and date range, rendered as HTML table rows
 * into two labels. Page_Load reads t1, t2, item and wid on every request, including postbacks, and
 * binds. The search button and text-change handlers then rebind with those same stored values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.Data.SqlClient;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.weixin.Reports
{
    public partial class Reports_Purchase : System.Web.UI.Page
    {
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
            DataBind(wid.ToString(), stratDate, endDate, item);
        }
        protected void btnSearch_OnClick(object sender, EventArgs e)
        {
            DataBind(wid.ToString(), stratDate, endDate, item);
        }
        public void DataBind(string wid, string startDate, string endDate, string item)
        {
            string str = "";
            int num = 0;
            double money = 0;
            List<SqlParameter> parms = new List<SqlParameter>();
            // BETWEEN includes both the start and end dates.
            string Sql = "SELECT Material_Name ,SUM(Num) AS Num ,SUM(Money) AS Money FROM wx_BossReports_Purchase where wid=@wid and Date between @startDate and @endDate";
            parms.Add(new SqlParameter("@wid", wid ?? ""));
            parms.Add(new SqlParameter("@startDate", startDate ?? ""));
            parms.Add(new SqlParameter("@endDate", endDate ?? ""));
            // The literal 全部项目 turns the filter off. Any other value, including an empty one, is
            // matched as a name prefix; for example, item "A" keeps names starting with A.
            if (item != "全部项目")
            {
                Sql = Sql + " and Material_Name like @item + '%'";
                parms.Add(new SqlParameter("@item", item ?? ""));
            }
            // GROUP BY is appended after the optional filter so that the WHERE clause is complete
            // first.
            Sql += " GROUP BY Material_Name";
            DataTable dt = DbHelperSQL.Query(Sql, parms.ToArray()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Totals are summed in C# across the grouped rows: Num values 2 and 3 give 5
                    // in the totals label.
                    num += Convert.ToInt32(dt.Rows[i]["Num"].ToString());
                    money += Convert.ToDouble(dt.Rows[i]["Money"].ToString());


                    str += "<tr><td>" + dt.Rows[i]["Material_Name"].ToString() + "</td><td>" + dt.Rows[i]["Num"].ToString() + "</td><td>" + dt.Rows[i]["Money"].ToString() + "</td></tr>";
                }
                lblInfo.Text = str;

                lblHJ.Text = "<tr><td>" + num.ToString() + "</td><td>" + money.ToString() + "</td></tr>";

            }
            else
            {
                // With no rows, a placeholder row and zero totals replace any earlier label text.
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

/*
 * A search form for the summary report. On first load, both date inputs default to today and the
 * drop-down is filled with an all-items entry followed by each distinct ItemName stored for this
 * wid. On submit, the browser is redirected to Reports_Summary.aspx with wid, both dates
 * normalised by DateDeal, and the selected item's URL-encoded text.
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
    public partial class Reports_Summary_Search : System.Web.UI.Page
    {
        protected int wid = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            wid = MyCommFun.RequestInt("wid");
            if (!IsPostBack)
            {

                startDate.Value = System.DateTime.Now.ToString("yyyy-MM-dd");
                endDate.Value = System.DateTime.Now.ToString("yyyy-MM-dd");


                string strsql = "SELECT distinct ItemName FROM [dbo].[wx_BossReports_Summary] where wid=" + wid;
                DataTable dtt = DbHelperSQL.Query(strsql).Tables[0];
                // ItemName is copied into columns named Material_Id and Material_Name, so the
                // data-binding field names below match this table. The all-items entry is added
                // first and stays at the top.
                DataTable dttd = new DataTable();
                DataColumn dc = new DataColumn();
                dc.ColumnName = "Material_Id";
                DataColumn dc1 = new DataColumn();
                dc1.ColumnName = "Material_Name";
                dttd.Columns.Add(dc);
                dttd.Columns.Add(dc1);

                DataRow dr1 = dttd.NewRow();
                dr1["Material_Id"] = "全部项目";
                dr1["Material_Name"] = "全部项目";
                dttd.Rows.Add(dr1);

                if (dtt.Rows.Count > 0)
                {
                    for (int i = 0; i < dtt.Rows.Count; i++)
                    {
                        DataRow dr = dttd.NewRow();
                        dr["Material_Id"] = dtt.Rows[i]["ItemName"].ToString();
                        dr["Material_Name"] = dtt.Rows[i]["ItemName"].ToString();

                        dttd.Rows.Add(dr);
                    }
                }

                DropDownListItems.DataSource = dttd;
                DropDownListItems.DataTextField = "Material_Name";
                DropDownListItems.DataValueField = "Material_Id";
                DropDownListItems.DataBind();


            }


        }

        protected void btnDone_Click(object sender, EventArgs e)
        {
            // Sends the selected item's text; the value holds the same name.
            Response.Redirect("Reports_Summary.aspx?wid=" + wid + "&t1=" + DateDeal(startDate.Value) + "&t2=" + DateDeal(endDate.Value) + "&item=" + HttpUtility.UrlEncode(DropDownListItems.SelectedItem.Text));
        }



        /// <summary>
        /// Pads the second and third dash-separated parts to two digits, so parts Y, 11 and 4 give
        /// "Y-11-04". With fewer than three parts the input is returned as it is. Parts after the
        /// third are lost, and the first part is left untouched.
        /// </summary>
        public string DateDeal(string Date)
        {
            string[] ss = Date.Split('-');
            if (ss.Length < 3)
            {
                return Date;
            }
            if (ss[1].Length < 2)
            {
                ss[1] = "0" + ss[1];
            }
            if (ss[2].Length < 2)
            {
                ss[2] = "0" + ss[2];
            }
            return ss[0] + "-" + ss[1] + "-" + ss[2];

        }
    }
}

/*
 * Builds a day-by-day reconciliation table for a date range from two result sets fetched through
 * YY_KSGL, and shows it in rptList or exports it. Page_Load takes the range from the starttime and
 * endtime query values, defaulting to the first of the current month through today. On the first
 * request it checks permission and then binds. Searching redirects with the new range in the query
 * string, so the range always travels through the URL rather than through postback state.
 * Exporting renders the repeater as an .xls attachment named after that same range.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;
using System.Data;
using System.IO;
using System.Globalization;
namespace SelraDex.Web.admin.custommanage
{
    public partial class wxbill : SelraDex.Web.UI.ManagePage
    {
        protected int channel_id;
        protected int totalCount, page, pageSize;
        /// <summary>
        /// Set from GetWeiXinCode in RptBind and passed to GetHisBill; stays 0 until then.
        /// </summary>
        protected int wid = 0;
        protected string prolistview = string.Empty;
        protected string keywords = string.Empty;
        protected string startdate = "";
        protected string enddate = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing or empty query value falls back to the defaults below; on the export
            // postback these fields also name the file.
            startdate = MXRequest.GetQueryString("starttime");
            enddate = MXRequest.GetQueryString("endtime");
            prolistview = SelraDex.Common.Utils.GetCookie("cwk_wxbill_view");
            if (startdate == "")
            {
                // Default start is day one of the current month, e.g. a request during month MM of
                // year YYYY gives YYYY-MM-01.
                startdate = DateTime.Now.ToString("yyyy-MM") + "-01";
            }
            if (enddate == "")
            {
                enddate = DateTime.Now.ToString("yyyy-MM-dd");
            }
            // Binding only on the first request keeps postbacks such as export from querying and
            // rebinding again.
            if (!Page.IsPostBack)
            {
                txtStart.Text = startdate;
                txtEnd.Text = enddate;
                ChkAdminLevel("cwk_wxbill", SelraDex.Common.MXEnums.ActionEnum.View.ToString()); //检查权限
                // RptBind reads txtStart and txtEnd directly, so these arguments match what it
                // uses only because the boxes were filled just above.
                RptBind(txtStart.Text, txtEnd.Text);
            }
        }

        #region 数据绑定=================================
        /// <summary>
        /// Matching is plain string equality of biildate against riqi, so both sources must format
        /// dates identically. Output rows follow WXdt's order. A date found only in hisdt gets no
        /// row, and a WXdt date matched by two hisdt rows gets two rows. Empty amount cells count
        /// as 0, while a non-empty value that Convert.ToDecimal cannot parse throws.
        /// </summary>
        private void RptBind(string startdate,string enddate)
        {
            var adminmodel = GetWeiXinCode();
            wid = adminmodel.id;
            // Every column is a string; the computed differences are stored as decimal text.
            DataTable dt = new DataTable();
            dt.Columns.Add("riqi", typeof(string));
            dt.Columns.Add("wxcz", typeof(string));
            dt.Columns.Add("wxtf", typeof(string));
            dt.Columns.Add("wxjine", typeof(string));
            dt.Columns.Add("mzcz", typeof(string));
            dt.Columns.Add("mztf", typeof(string));
            dt.Columns.Add("mzje", typeof(string));
            dt.Columns.Add("zycz", typeof(string));
            dt.Columns.Add("zytf", typeof(string));
            dt.Columns.Add("zyje", typeof(string));
            dt.Columns.Add("hisjine", typeof(string));
            dt.Columns.Add("status", typeof(string));
            dt.Columns.Add("coloryanse", typeof(string));
            SelraDex.BLL.YY_KSGL bll = new SelraDex.BLL.YY_KSGL();
            DataTable WXdt=bll.GetWXBill(txtStart.Text.Trim(), txtEnd.Text.Trim());
            // The same range is passed as typed to the first query but reformatted to yyyyMMdd for
            // this one; Convert.ToDateTime throws on box text that is not a date.
            DataTable hisdt = bll.GetHisBill(Convert.ToDateTime(txtStart.Text.Trim()).ToString("yyyyMMdd"), Convert.ToDateTime(txtEnd.Text.Trim()).ToString("yyyyMMdd"), wid);
            if (WXdt.Rows.Count>0)
            {
                for (int i = 0; i < WXdt.Rows.Count; i++)
                {
                    // When hisdt is null, no row is added for any WXdt row, so the table stays
                    // empty.
                    if (hisdt != null)
                    {
                        // Records whether any hisdt row matched this date, so the unmatched branch
                        // below adds exactly one row.
                        bool kflagstatus=false;
                        for (int n = 0; n < hisdt.Rows.Count; n++)
                        {
                            if (WXdt.Rows[i]["biildate"].ToString() == hisdt.Rows[n]["riqi"].ToString())                           
                            {
                                DataRow dr = dt.NewRow();
                                dr["riqi"] = WXdt.Rows[i]["biildate"].ToString();
                                dr["wxcz"] = string.IsNullOrEmpty(WXdt.Rows[i]["totalmoney"].ToString())?"0":WXdt.Rows[i]["totalmoney"].ToString();
                                dr["wxtf"] = string.IsNullOrEmpty(WXdt.Rows[i]["totalfund"].ToString())?"0":WXdt.Rows[i]["totalfund"].ToString();
                                // wxjine is wxcz minus wxtf, e.g. 100 − 20 = 80.
                                dr["wxjine"] = Convert.ToDecimal(dr["wxcz"])-Convert.ToDecimal(dr["wxtf"]) ;
                                dr["mzcz"] = string.IsNullOrEmpty(hisdt.Rows[n]["mzcz"].ToString()) ? "0" : hisdt.Rows[n]["mzcz"].ToString(); 
                                dr["mztf"] = string.IsNullOrEmpty(hisdt.Rows[n]["mztf"].ToString()) ? "0" : hisdt.Rows[n]["mztf"].ToString();
                                dr["mzje"] = Convert.ToDecimal(dr["mzcz"])-Convert.ToDecimal(dr["mztf"]);
                                dr["zycz"] = string.IsNullOrEmpty(hisdt.Rows[n]["zycz"].ToString()) ? "0" : hisdt.Rows[n]["zycz"].ToString(); 
                                dr["zytf"] = string.IsNullOrEmpty(hisdt.Rows[n]["zytf"].ToString()) ? "0" : hisdt.Rows[n]["zytf"].ToString();
                                dr["zyje"] = Convert.ToDecimal(dr["zycz"])-Convert.ToDecimal(dr["zytf"]);
                                // hisjine sums both net amounts: with mzcz 50, mztf 0, zycz 40 and
                                // zytf 10 it is 50 + 30 = 80.
                                dr["hisjine"] = Convert.ToDecimal(dr["mzcz"])-Convert.ToDecimal(dr["mztf"])+Convert.ToDecimal(dr["zycz"])-Convert.ToDecimal(dr["zytf"]); 
                                // Status is 正常 only when both nets are exactly equal: in the
                                // example 80 − 80 = 0 gives 正常, while 80 against 79.5 gives 异常.
                                dr["status"] = Convert.ToDecimal(dr["wxjine"])-Convert.ToDecimal(dr["hisjine"])==0?"正常":"异常";
                                // The style text is stored per row for the repeater to use, blue
                                // for 正常 and red for 异常.
                                if (dr["status"].ToString() == "正常")
                                {
                                    dr["coloryanse"] = "style='color: #0000FF'";
                                }
                                else
                                {
                                    dr["coloryanse"] = "style='color: #FF0000'";
                                }
                                dt.Rows.Add(dr);
                                kflagstatus = true;
                            }
                        }
                        // A day present only in WXdt is shown with zero amounts on the other side
                        // and is always marked 异常, so the test below always picks red.
                        if (!kflagstatus)
                        {
                            DataRow dr = dt.NewRow();
                            dr["riqi"] = WXdt.Rows[i]["biildate"].ToString();
                            dr["wxcz"] = string.IsNullOrEmpty(WXdt.Rows[i]["totalmoney"].ToString()) ? "0" : WXdt.Rows[i]["totalmoney"].ToString();
                            dr["wxtf"] = string.IsNullOrEmpty(WXdt.Rows[i]["totalfund"].ToString()) ? "0" : WXdt.Rows[i]["totalfund"].ToString();
                            dr["wxjine"] = Convert.ToDecimal(dr["wxcz"]) - Convert.ToDecimal(dr["wxtf"]);
                            dr["mzcz"] ="0";
                            dr["mztf"] ="0";
                            dr["mzje"] = "0";
                            dr["zycz"] ="0";
                            dr["zytf"] ="0";
                            dr["zyje"] ="0";
                            dr["hisjine"] ="0";
                            dr["status"] = "异常";
                            if (dr["status"].ToString() == "正常")
                            {
                                dr["coloryanse"] = "style='color: #0000FF'";
                            }
                            else
                            {
                                dr["coloryanse"] = "style='color: #FF0000'";
                            }
                            dt.Rows.Add(dr);
                        }
                    }
                  
                }
            }
            // An empty table still binds, leaving the repeater with no items.
            rptList.DataSource = dt;
            rptList.DataBind();

        }
        #endregion
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "toIndex":
                    int toindex = int.Parse(e.CommandArgument.ToString());
                    break;
            }
        }

        #region 查询功能================================
        /// <summary>
        /// Redirecting instead of rebinding puts the range into the query string, so Page_Load
        /// reads it on a fresh request and the export file name matches what is shown.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            Response.Redirect(SelraDex.Common.Utils.CombUrlTxt("wxbill.aspx", "starttime={0}&endtime={1}", txtStart.Text, txtEnd.Text));
        }
        #endregion

        #region 导出成excel文件
        protected void export_Click(object sender, EventArgs e)
        {
            // The name uses the startdate and enddate fields set by Page_Load, i.e. the range in
            // the URL, not any unsubmitted edit in the text boxes.
            Export("application/ms-excel", startdate+"至"+enddate+"对账数据.xls"); 
        }
        private void Export(string FileType, string FileName)
        {
            // Clearing first discards markup already buffered, so the body holds only the rendered
            // list.
            Response.Clear();
            Response.BufferOutput = true;
            Response.Charset = "GB2312";
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            // The file name is URL-encoded as UTF-8 so that its non-ASCII characters survive in
            // the header.
            Response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8));
            Response.ContentType = FileType;
            this.EnableViewState = false;
            // The string writer formats the rendered output with a zh-CN culture.
            CultureInfo myCItrad = new CultureInfo("ZH-CN", true);
            StringWriter strWriter = new StringWriter(myCItrad);
            HtmlTextWriter htmlWriter = new HtmlTextWriter(strWriter);
            // Only the repeater is rendered, into a string, and that string becomes the whole
            // response body.
            rptList.RenderControl(htmlWriter);
            Response.Write(strWriter.ToString());
            Response.End();                 //仅输出列表,不输出页面其他内容,包括viewstate
            Response.Flush();
        }
        /// <summary>
        /// Left empty so that rendering rptList outside the page's form in Export does not trip
        /// ASP.NET's check that such controls sit inside a server form.
        /// </summary>
        public override void VerifyRenderingInServerForm(Control control)
        {
            /* Verifies that the control is rendered */
        }
        #endregion
    }
}

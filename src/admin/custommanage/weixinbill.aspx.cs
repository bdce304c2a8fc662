/*
 * Reconciles, day by day over a date range, three sets of totals: those from bll.GetWeixin,
 * bll.GetBill and bll.GetHis. Page_Load takes starttime and endtime from the query string and
 * fills in defaults when they are empty. On first load it checks the view permission and calls
 * RptBind. RptBind merges the three tables into one in-memory table keyed by a day string, puts
 * "0" in empty totals, marks each day as matching or not, and binds the table to the repeater.
 * Searching redirects back here with the typed dates, so each search is a fresh GET.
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
using SelraDex.Model;
using SelraDex.BLL;

namespace SelraDex.Web.admin.custommanage
{
    public class weixinbill : SelraDex.Web.UI.ManagePage
    {
        protected HtmlForm form1;
        protected TextBox txtStart;
        protected TextBox txtEnd;
        protected LinkButton btnSave;
        protected Repeater rptList;
        protected int channel_id;
        protected int totalCount;
        protected int page;
        protected int pageSize;
        protected int wid = 0;
        protected string prolistview = string.Empty,keywords = string.Empty;
        protected string startdate,enddate;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            startdate = Common.MXRequest.GetQueryString("starttime");
            enddate = Common.MXRequest.GetQueryString("endtime");
            
            prolistview = Utils.GetCookie("weixin_wxbill_view");
            // An empty range falls back to day 01 of the current month through the day before
            // today, both as yyyy-MM-dd text.
            if (startdate == "") {
                this.startdate = DateTime.Now.ToString("yyyy-MM") + "-01";
            }
            if (enddate == "") {
                this.enddate =DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            }

            // The dates reach the text boxes only on first load. RptBind queries with the text-box
            // values, so the boxes decide the range.
            if (!Page.IsPostBack)
            {
                txtStart.Text = startdate;
                txtEnd.Text= enddate;
                ChkAdminLevel("weixin_bill", MXEnums.ActionEnum.View.ToString());
                RptBind(txtStart.Text, txtEnd.Text);
            }
        }

        private void RptBind(string startdate, string enddate) {
            // The id of the model returned by GetWeiXinCode becomes wid, and only the GetHis query
            // uses it.
            SelraDex.Model.wx_userweixin Wmodel = GetWeiXinCode();
            wid = Wmodel.id;
            //声明临时表，拼接数据集
            System.Data.DataTable tb_wx_his = new System.Data.DataTable();
            // Every column is a string. Totals stay as text until they are parsed to decimal in
            // the status pass.
            tb_wx_his.Columns.Add("riqi", typeof(string));
            tb_wx_his.Columns.Add("wxtotal", typeof(string));
            tb_wx_his.Columns.Add("billtotal", typeof(string));
            tb_wx_his.Columns.Add("histotal", typeof(string));
            tb_wx_his.Columns.Add("status", typeof(string));
            tb_wx_his.Columns.Add("coloryanse", typeof(string));
            //微信对账单数据
            SelraDex.BLL.YY_KSGL bll = new SelraDex.BLL.YY_KSGL(); ;
            DataTable dtwx = bll.GetWeixin(txtStart.Text.Trim(), txtEnd.Text.Trim());
            // Only the bill query is shifted one day later at both ends. For example, a typed
            // range of day 01 to day 10 queries day 02 to day 11. Text that Convert.ToDateTime
            // cannot parse throws here.
            DataTable dtbill = bll.GetBill(Convert.ToDateTime(txtStart.Text.Trim()).AddDays(1).ToString("yyyy-MM-dd"), Convert.ToDateTime(txtEnd.Text.Trim()).AddDays(1).ToString("yyyy-MM-dd"));
            DataTable dthis = bll.GetHis(txtStart.Text.Trim(), txtEnd.Text.Trim(),wid);
            //微信对账单数据录入
            for (int i = 0; i < dtwx.Rows.Count; i++)
            {
                // Rows from GetWeixin seed the table, with their date reformatted to yyyyMMdd. The
                // two merge loops compare against this key by plain string equality.
                DataRow tb_wx_hisrow = tb_wx_his.NewRow();
                tb_wx_hisrow["riqi"] = Convert.ToDateTime(dtwx.Rows[i]["wxdate"].ToString()).ToString("yyyyMMdd");
                tb_wx_hisrow["wxtotal"] = string.IsNullOrEmpty(dtwx.Rows[i]["weixinbill"].ToString()) ? "0" : dtwx.Rows[i]["weixinbill"].ToString();
                tb_wx_his.Rows.Add(tb_wx_hisrow);
            }
            //his微信结算日 统计数据录入
            for (int i = 0; i < dtbill.Rows.Count; i++)
            {
                // For each bill row, billtotal is set on every existing row whose riqi equals
                // biildate. If no row matches, a new row is appended. A biildate in any format
                // other than the seeded one therefore always lands in a new row. The matched path
                // copies the value unchanged, even when it is empty.
                bool isdr = false;//是否已存在
                for (int j = 0; j < tb_wx_his.Rows.Count; j++)
                {
                    if (dtbill.Rows[i]["biildate"].ToString() == tb_wx_his.Rows[j]["riqi"].ToString())
                    {
                        tb_wx_his.Rows[j]["billtotal"] = dtbill.Rows[i]["billtotal"].ToString();
                        isdr = true;
                    }
                }
                if (!isdr) {
                    DataRow tb_wx_hisrow = tb_wx_his.NewRow();
                    tb_wx_hisrow["riqi"] =dtbill.Rows[i]["biildate"].ToString();
                    tb_wx_hisrow["billtotal"] =string.IsNullOrEmpty(dtbill.Rows[i]["billtotal"].ToString())?"0": dtbill.Rows[i]["billtotal"].ToString();
                    tb_wx_his.Rows.Add(tb_wx_hisrow);
                }
            }
            //his门诊统计数据录入
            for (int i = 0; i < dthis.Rows.Count; i++)
            {
                // This is the same merge for GetHis, keyed by riqi and taking hisbill. Because the
                // inner loop scans the current table, rows appended by the bill loop can also be
                // matched here.
                bool isdr = false;//是否已存在
                for (int j = 0; j < tb_wx_his.Rows.Count; j++)
                {
                    if (dthis.Rows[i]["riqi"].ToString() == tb_wx_his.Rows[j]["riqi"].ToString())
                    {
                        tb_wx_his.Rows[j]["histotal"] = dthis.Rows[i]["hisbill"].ToString();
                        isdr = true;
                    }
                }
                if (!isdr)
                {
                    DataRow tb_wx_hisrow = tb_wx_his.NewRow();
                    tb_wx_hisrow["riqi"] = dthis.Rows[i]["riqi"].ToString();
                    tb_wx_hisrow["histotal"] = string.IsNullOrEmpty(dthis.Rows[i]["hisbill"].ToString())?"0": dthis.Rows[i]["hisbill"].ToString();
                    tb_wx_his.Rows.Add(tb_wx_hisrow);
                }
            }
            //对账结果
            for (int i = 0; i < tb_wx_his.Rows.Count; i++)
            {
                // Empty totals become "0" so that Convert.ToDecimal can parse them. A day counts
                // as normal only when all three totals are equal: 100, 100, 100 is normal, while
                // 100, 100, 0 is not. Non-numeric text throws FormatException.
                if (string.IsNullOrEmpty(tb_wx_his.Rows[i]["wxtotal"].ToString()))
                    tb_wx_his.Rows[i]["wxtotal"] = "0";
                if (string.IsNullOrEmpty(tb_wx_his.Rows[i]["billtotal"].ToString()))
                    tb_wx_his.Rows[i]["billtotal"] = "0";
                if (string.IsNullOrEmpty(tb_wx_his.Rows[i]["histotal"].ToString()))
                    tb_wx_his.Rows[i]["histotal"] = "0";
                if (Convert.ToDecimal(tb_wx_his.Rows[i]["wxtotal"].ToString()) == Convert.ToDecimal(tb_wx_his.Rows[i]["billtotal"].ToString()) && Convert.ToDecimal(tb_wx_his.Rows[i]["wxtotal"].ToString()) == Convert.ToDecimal(tb_wx_his.Rows[i]["histotal"].ToString()))
                {
                    tb_wx_his.Rows[i]["status"] = "正常";
                    // coloryanse holds a raw style attribute for the markup: blue when the totals
                    // match and red otherwise.
                    tb_wx_his.Rows[i]["coloryanse"] = "style='color: #0000FF'";
                }
                else
                {
                    tb_wx_his.Rows[i]["status"] ="异常 ";
                    tb_wx_his.Rows[i]["coloryanse"] = "style='color: #FF0000'";
                    
                }
               

            }


            rptList.DataSource = tb_wx_his;
            rptList.DataBind();


        }





        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "toIndex":
                    // int.Parse throws if the command argument is not an integer.
                    int refid = int.Parse(e.CommandArgument.ToString());
                    break;
                default:
                    break;
            }
        }
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // The two box values go back through the query string, and Page_Load reads them as
            // starttime and endtime.
            Response.Redirect(SelraDex.Common.Utils.CombUrlTxt("weixinbill.aspx", "starttime={0}&endtime={1}", new[] {txtStart.Text,txtEnd.Text}));

        }
    }
}

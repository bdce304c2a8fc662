/*
 * Shows the reconciliation detail for one day, given by the "time" query value. On the first
 * request it checks the view permission, sets the heading text and binds the list. RptBind fetches
 * the WeChat bill rows and the hospital-system bill rows for that date. It places them side by
 * side by row position into one table, whose columns are the two sources' columns together, and
 * binds the repeater to it.
 */
using System;
using System.Data;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using System.Web.UI.WebControls;
using BLL = SelraDex.BLL;
using MODEL = SelraDex.Model;
using SelraDex.Web.UI;
using System.Web;
using System.Web.UI;
namespace SelraDex.Web.admin.custommanage
{
    public partial class wxbilldetail : ManagePage
    {
        protected int channel_id;
        protected int totalCount;
        protected int page;
        protected int pageSize;
        protected int wid = 0;
        /// <summary>
        /// Read from its cookie on every request, but never written here.
        /// </summary>
        protected string prolistview = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The date is read on every request, but it is only used on the first one.
            startdate = MXRequest.GetQueryString("time");
            prolistview = Utils.GetCookie("cwk_wxbill_view");
            if (!Page.IsPostBack)
            {
                // strHtml is public so the markup can print it as the heading, for example
                // "<time>日对账明细".
                strHtml = startdate + "日对账明细";
                //检查权限
                ChkAdminLevel("cwk_wxbill", MXEnums.ActionEnum.View.ToString());
                RptBind(startdate);
            }
        }

        protected string keywords = string.Empty;

        //绑定列表
        private void RptBind(string datetime)
        {
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            this.wid = model.id;
            DataTable tb = new DataTable();
            tb.Columns.Add("lrrq");
            tb.Columns.Add("cardno");
            tb.Columns.Add("hzxm");
            tb.Columns.Add("jje");
            tb.Columns.Add("dje");
            tb.Columns.Add("memo");
            tb.Columns.Add("tradetime");
            tb.Columns.Add("bzdatapacket");
            tb.Columns.Add("tradestatus");
            tb.Columns.Add("totalmoney");
            tb.Columns.Add("refundmoney");
            BLL.YY_KSGL bll = new BLL.YY_KSGL();
            DataTable tb1 = bll.GetWXBillDetail(datetime);
            // The hospital query is limited to the current account id set just above.
            DataTable tbhis = bll.GetHisBillDetail(datetime, this.wid);
            //有数据
            if (tb1.Rows.Count != 0 || tbhis.Rows.Count != 0)
            {
                if (tbhis.Rows.Count > tb1.Rows.Count)
                {
                    for (int i = 0; i < tbhis.Rows.Count; i++)
                    {
                        DataRow drnew = tb.NewRow();
                        drnew["lrrq"] = tbhis.Rows[i]["lrrq"].ToString();
                        drnew["cardno"] = tbhis.Rows[i]["cardno"].ToString();
                        drnew["hzxm"] = tbhis.Rows[i]["hzxm"].ToString();
                        drnew["jje"] = tbhis.Rows[i]["jje"].ToString();
                        drnew["dje"] = tbhis.Rows[i]["dje"].ToString();
                        drnew["memo"] = tbhis.Rows[i]["memo"].ToString();
                        tb.Rows.Add(drnew);
                    }
                    for (int j = 0; j < tb1.Rows.Count; j++)
                    {
                        tb.Rows[j]["tradetime"] = tb1.Rows[j]["tradetime"].ToString();
                        tb.Rows[j]["bzdatapacket"] = tb1.Rows[j]["bzdatapacket"].ToString();
                        tb.Rows[j]["tradestatus"] = tb1.Rows[j]["tradestatus"].ToString();
                        tb.Rows[j]["totalmoney"] = tb1.Rows[j]["totalmoney"].ToString();
                        tb.Rows[j]["refundmoney"] = tb1.Rows[j]["refundmoney"].ToString();
                    }
                }
                else
                {
                    for (int i = 0; i < tb1.Rows.Count; i++)
                    {
                        DataRow drnew = tb.NewRow();
                        drnew["tradetime"] = tb1.Rows[i]["tradetime"].ToString();
                        drnew["bzdatapacket"] = tb1.Rows[i]["bzdatapacket"].ToString();
                        drnew["tradestatus"] = tb1.Rows[i]["tradestatus"].ToString();
                        drnew["totalmoney"] = tb1.Rows[i]["totalmoney"].ToString();
                        drnew["refundmoney"] = tb1.Rows[i]["refundmoney"].ToString();
                        tb.Rows.Add(drnew);
                    }
                    for (int j = 0; j < tbhis.Rows.Count; j++)
                    {
                        tb.Rows[j]["lrrq"] = tbhis.Rows[j]["lrrq"].ToString();
                        tb.Rows[j]["cardno"] = tbhis.Rows[j]["cardno"].ToString();
                        tb.Rows[j]["hzxm"] = tbhis.Rows[j]["hzxm"].ToString();
                        tb.Rows[j]["jje"] = tbhis.Rows[j]["jje"].ToString();
                        tb.Rows[j]["dje"] = tbhis.Rows[j]["dje"].ToString();
                        tb.Rows[j]["memo"] = tbhis.Rows[j]["memo"].ToString();
                    }
                }
            }
            rptList.DataSource = tb;
            rptList.DataBind();
        }

        /// <summary>
        /// For the "toIndex" command the argument is parsed as an int, which throws if it is not
        /// numeric. Other commands do nothing.
        /// </summary>
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            int Depth;
            string _action = e.CommandName;
            switch (_action)
            {
                case "toIndex":
                    Depth = int.Parse(e.CommandArgument.ToString());
                    break;
            }
        }
        public string strHtml = "";
        /// <summary>
        /// Holds the "time" query value, passed to both bill queries.
        /// </summary>
        protected string startdate;
        protected string enddate;
    }
}

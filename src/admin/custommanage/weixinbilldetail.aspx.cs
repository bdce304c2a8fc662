/*
 * Shows one day's reconciliation detail as three side-by-side lists: WeChat payment items, bill
 * items and HIS payment items. Each list comes from a YY_KSGL query. The day comes from the "time"
 * query value and is expected to start with eight digits in yyyyMMdd order. Page_Load sets the
 * heading, checks permission and calls RptBind once, on first load. RptBind lines the three lists
 * up by row position into a six-column table for rptList.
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

namespace SelraDex.Web.admin.custommanage
{
    public partial class weixinbilldetail : SelraDex.Web.UI.ManagePage
    {
        protected int channel_id ;			//当前栏目id
        /// <summary>
        /// Set from the current account in RptBind before the HIS query uses it.
        /// </summary>
        protected int wid = 0;
        protected string prolistview = string.Empty;
        protected string keywords = string.Empty;
        protected int totalCount;
        protected int page;
        protected int pageSize;
        protected string startdate;
        protected string enddate;
        /// <summary>
        /// The page heading: the raw "time" value followed by a fixed suffix.
        /// </summary>
        public string strHtml = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            startdate = MXRequest.GetQueryString("time");
            //判断cookies状态
            prolistview = Utils.GetCookie("weixin_wxbill_view");

            

            if (!Page.IsPostBack)
            {
                strHtml = startdate + "日对账明细";
                ChkAdminLevel("weixin_wxbill", MXEnums.ActionEnum.View.ToString());//检查权限

                RptBind(startdate);
            }

        }
        private void RptBind(string datetime)
        {
            Model.wx_userweixin model = base.GetWeiXinCode();
            wid = model.id;
            DataTable dtt = new DataTable();
            dtt.Columns.Add("weixinlx", typeof(string));
            dtt.Columns.Add("weixinjine", typeof(string));
            dtt.Columns.Add("zhangdanlx", typeof(string));
            dtt.Columns.Add("zhangdanjine", typeof(string));
            dtt.Columns.Add("hislx", typeof(string));
            dtt.Columns.Add("hisjine", typeof(string));
            BLL.YY_KSGL bll = new BLL.YY_KSGL();
            // A missing value or one shorter than eight characters binds an empty table, so the
            // repeater renders with no rows instead of failing on Substring.
            if (string.IsNullOrEmpty(datetime) || datetime.Length < 8)
            {
                rptList.DataSource = dtt;
                rptList.DataBind();
                return;
            }

            // The WeChat and bill queries take the day as yyyy-MM-dd built from the first eight
            // characters. The HIS query takes the raw string plus wid.
            DataTable weixind = bll.Getweixinximu(datetime.Substring(0, 4) + "-" + datetime.Substring(4, 2) + "-" + datetime.Substring(6, 2));
            DataTable zhangdand = bll.Getbillximu(datetime.Substring(0, 4) + "-" + datetime.Substring(4, 2) + "-" + datetime.Substring(6, 2));
            DataTable hisd = bll.Gethisximu(datetime, wid);
            // The nested checks always pick the longest of the three lists to create the rows, so
            // each later fill loop stays within dtt's row count. For example, with 3 WeChat, 2
            // bill and 5 HIS rows, the outer test passes and 3 > 5 fails, so HIS creates 5 rows.
            // Bill then fills rows 0–1 and WeChat fills rows 0–2, and the other cells stay "".
            // Rows are paired only by position, not by type or amount.
            if (weixind.Rows.Count >= zhangdand.Rows.Count)
            {
                if (weixind.Rows.Count > hisd.Rows.Count)
                {
                    for (int j = 0; j < weixind.Rows.Count; j++)
                    {
                        DataRow dr = dtt.NewRow();
                        dr["weixinlx"] = weixind.Rows[j]["fylx"].ToString();
                        dr["weixinjine"] =weixind.Rows[j]["wxbill"].ToString();
                        dr["zhangdanlx"] = "";
                        dr["zhangdanjine"] = "";
                        dr["hislx"] = "";
                        dr["hisjine"] = "";
                        dtt.Rows.Add(dr);
                    }
                    for (int j = 0; j < zhangdand.Rows.Count; j++)
                    {

                        dtt.Rows[j]["zhangdanlx"] = zhangdand.Rows[j]["productname"].ToString();
                        dtt.Rows[j]["zhangdanjine"] = zhangdand.Rows[j]["billtotal"].ToString();
                    }
                    for (int j = 0; j < hisd.Rows.Count; j++)
                    {
                        dtt.Rows[j]["hislx"] = hisd.Rows[j]["paytype"].ToString();
                        dtt.Rows[j]["hisjine"] = hisd.Rows[j]["histotal"].ToString();
                    }
                }
                else
                {
                    for (int j = 0; j < hisd.Rows.Count; j++)
                    {
                        DataRow dr = dtt.NewRow();
                        dr["weixinlx"] = "";
                        dr["weixinjine"] = "";
                        dr["zhangdanlx"] = "";
                        dr["zhangdanjine"] = "";
                        dr["hislx"] =hisd.Rows[j]["paytype"].ToString();
                        dr["hisjine"] = hisd.Rows[j]["histotal"].ToString();
                        dtt.Rows.Add(dr);
                    }
                    for (int j = 0; j < zhangdand.Rows.Count; j++)
                    {
                       
                        dtt.Rows[j]["zhangdanlx"] = zhangdand.Rows[j]["productname"].ToString();
                        dtt.Rows[j]["zhangdanjine"] = zhangdand.Rows[j]["billtotal"].ToString();
                    }
                    for (int j = 0; j < weixind.Rows.Count; j++)
                    {
                        dtt.Rows[j]["weixinlx"] = weixind.Rows[j]["fylx"].ToString();
                        dtt.Rows[j]["weixinjine"] = weixind.Rows[j]["wxbill"].ToString();
                    }
                }
            }
            else
            {
                // Here bill rows outnumber WeChat rows. Bill creates the rows only if it also has
                // more rows than HIS; on a tie or fewer, HIS does.
                if (zhangdand.Rows.Count > hisd.Rows.Count)
                {
                    for (int j = 0; j < zhangdand.Rows.Count; j++)
                    {
                        DataRow dr = dtt.NewRow();
                        dr["weixinlx"] = "";
                        dr["weixinjine"] = "";
                        dr["zhangdanlx"] = zhangdand.Rows[j]["productname"].ToString();
                        dr["zhangdanjine"] = zhangdand.Rows[j]["billtotal"].ToString();
                        dr["hislx"] = "";
                        dr["hisjine"] = "";
                        dtt.Rows.Add(dr);
                    }
                    for (int j = 0; j < weixind.Rows.Count; j++)
                    {
                        dtt.Rows[j]["weixinlx"] = weixind.Rows[j]["fylx"].ToString();
                        dtt.Rows[j]["weixinjine"] = weixind.Rows[j]["wxbill"].ToString();
                    }
                    for (int j = 0; j < hisd.Rows.Count; j++)
                    {
                        dtt.Rows[j]["hislx"] = hisd.Rows[j]["paytype"].ToString();
                        dtt.Rows[j]["hisjine"] = hisd.Rows[j]["histotal"].ToString();
                    }
                }
                else
                {
                    for (int j = 0; j < hisd.Rows.Count; j++)
                    {
                        DataRow dr = dtt.NewRow();
                        dr["weixinlx"] = "";
                        dr["weixinjine"] = "";
                        dr["zhangdanlx"] = "";
                        dr["zhangdanjine"] = "";
                        dr["hislx"] = hisd.Rows[j]["paytype"].ToString();
                        dr["hisjine"] = hisd.Rows[j]["histotal"].ToString();
                        dtt.Rows.Add(dr);
                    }
                    for (int j = 0; j < weixind.Rows.Count; j++)
                    {
                        dtt.Rows[j]["weixinlx"] = weixind.Rows[j]["fylx"].ToString();
                        dtt.Rows[j]["weixinjine"] = weixind.Rows[j]["wxbill"].ToString();
                    }
                    for (int j = 0; j < zhangdand.Rows.Count; j++)
                    {
                        dtt.Rows[j]["zhangdanlx"] = zhangdand.Rows[j]["productname"].ToString();
                        dtt.Rows[j]["zhangdanjine"] = zhangdand.Rows[j]["billtotal"].ToString();
                    }
                }
            }
            rptList.DataSource = dtt;
            rptList.DataBind();
        }

        #region 列表在线编辑 - 删除=============================
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            int bcid = 0;

            switch (e.CommandName)
            {

                case "toIndex":				//首页
                    bcid = int.Parse(e.CommandArgument.ToString());
                    break;
            }
        }
        #endregion


    }
}

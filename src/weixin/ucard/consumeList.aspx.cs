/*
 * Shows a user's card consumption records as HTML table rows. Page_Load checks that openid and wid
 * are present; if either is missing it sets hidStatus to -1 with an error text. Otherwise bindData
 * reads the month parameter m, and bindMonthXFinfo queries wx_ucard_consumptionRecord and writes
 * the rows into litXFStr. BindDaysDetailInfo builds collapsible per-day summaries into detailStr
 * by grouping records from the same calendar day, recursing until its list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.WeiXinComm;
using SelraDex.Model;
using SelraDex.DBUtility;
using System.Collections;

namespace SelraDex.Web.weixin.ucard
{
    public partial class consumeList : WeiXinPage
    {
        protected string openid = "";
        protected int wid = 0;
        protected int sid = 0;
        protected int degreeNum = 0;
        protected int uid = 0;
        protected string WebSite = "";
        protected string detailStr = ""; 

        protected string url = "";

        BLL.wx_userweixin bll = new BLL.wx_userweixin();
        BLL.wx_consumerecord consumebll = new BLL.wx_consumerecord();
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            // A missing openid becomes an empty string, which the check below treats as a
            // parameter error.
            openid = Request.QueryString["openid"] ?? "";

            SelraDex.Model.wx_userweixin userModel = bll.GetModel(wid);

            WebSite = MyCommFun.getWebSite();
            // If either check fails the query is skipped entirely, leaving litXFStr empty and the
            // hidden fields holding -1 and the message.
            if (openid == "" || wid == 0)
            {
                hidStatus.Value = "-1";
                hidErrInfo.Value = "参数错误";
            }
            else
            {
                bindData();
            }
        }

        /// <summary>
        /// 获取小票的查看类型，默认是最近消费记录
        /// </summary>
        private void bindData()
        {
            int month = MyCommFun.RequestInt("m");
            bindMonthXFinfo(month);
        }

        private void bindMonthXFinfo(int month)
        {
            int year = DateTime.Now.Year;
            int m = DateTime.Now.Month;
            DataTable dt = null;
            // Month 0 returns the ten newest rows by CreateDate. Any other value filters Date to
            // that month of the current year, so m=3 lists March of this year. A value outside 1
            // to 12 matches nothing and yields the placeholder row.
            if (month == 0)
            {
                dt = DbHelperSQL.Query("select TOP 10 * from wx_ucard_consumptionRecord where wid=" + wid + "and wxid='" + SqlText(openid) + "' order by CreateDate desc").Tables[0];
            }
            else
            {
                dt = DbHelperSQL.Query("select * from wx_ucard_consumptionRecord where wid=" + wid + "and wxid='" + SqlText(openid) + "'and year(Date)=" + year + " and month(Date)=" + month + " order by CreateDate desc").Tables[0];
            }
            StringBuilder sb = new StringBuilder("");
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sb.Append("<tr><td>" + dt.Rows[i]["Date"].ToString() + "</td>  <td>" + dt.Rows[i]["OperType"].ToString() + "</td> <td>" + dt.Rows[i]["Money"].ToString() + "</td>  </tr>");
                }
            }
            else
            {
                // With no rows, one row of placeholder cells keeps the three-column table shape.
                sb.Append("<tr><td>暂无记录</td>  <td>暂无记录</td> <td>暂无记录</td>  </tr>");
            }
            litXFStr.Text = sb.ToString();
        }

        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Expects a non-empty list in which every addTime is set. clist[0] picks the day, and each
        /// record with the same year, month and day is grouped, its money and score summed with
        /// nulls counted as 0. The grouped records are removed from clist before the method
        /// recurses on the rest. The first record always matches its own day, so each call removes
        /// at least one record and the recursion runs once per distinct day, in order of first
        /// appearance. Example: 20 and 5.5 on one day and 8 on another give sections totalling 25.5
        /// and 8.
        /// </summary>
        private void BindDaysDetailInfo(IList<wx_ucard_users_consumeinfo> clist)
        {
            StringBuilder sb = new StringBuilder("");
            wx_ucard_users_consumeinfo tmpCon = clist[0];//当前消费
            IList<wx_ucard_users_consumeinfo> misc = clist.Where(c => c.addTime.Value.Year == tmpCon.addTime.Value.Year && c.addTime.Value.Month == tmpCon.addTime.Value.Month
                    && c.addTime.Value.Day == tmpCon.addTime.Value.Day).ToArray();//与当前消费同一天消费记录
            
            if (misc != null)
            {
                
                decimal CMoney = misc.Sum(t => (t.consumeMoney == null ? 0 : t.consumeMoney.Value));
                int cscore = misc.Sum(t => (t.score == null ? 0 : t.score.Value));
                sb.Append(" <div id=\"test" + tmpCon.id + "-header\" class=\"accordion_headings\">");
          
            
                sb.Append("  <div class=\"tab\"> <span class=\"title\">" + tmpCon.addTime.Value.ToString("yyyy-MM-dd") + "消费详情<p>消费" + CMoney + "元 获得积分" + cscore + "分</p>");
                sb.Append(" </span> </div>");
                 sb.Append(" <div id=\"test" + tmpCon.id + "-content\" style=\"display: none; overflow: hidden;\">");
                 sb.Append(" <div class=\"accordion_child\">");

                 sb.Append(" <table width=\"100%\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\" class=\"integral_table\">");
                 sb.Append("<thead> <tr> <th>消费详情</th> <th>消费金额</th> <th>积分</th> </tr> </thead> <tbody>");
      
                for (int i = 0; i < misc.Count; i++)
                {
                    sb.Append(" <tr> <td>" + misc[i].moduleActionName + "</td> <td>" + MyCommFun.Obj2Decimal(misc[i].consumeMoney, 0) + "</td>  <td>" + MyCommFun.Obj2Int(misc[i].score) + "</td> </tr>");
                    // Removal changes only clist; the loop walks the separate misc array, so its
                    // indexes stay valid.
                    clist.Remove(misc[i]);
                }
                sb.Append(" </tbody> <tfoot> <tr> <td class=\"right\">合计</td> <td><span class=\"heji\">" + CMoney + "元 </span></td> <td><span class=\"heji\">" + cscore + " 积分 </span></td>");
                 sb.Append(" </tr> </tfoot> </table> </div> </div> </div>");

                // detailStr accumulates across the recursive calls, so each day's section is
                // appended after the previous one.
                detailStr += sb.ToString();

                if (clist.Count > 0)
                {
                    BindDaysDetailInfo(clist);
                }
            }
        }
   }
}

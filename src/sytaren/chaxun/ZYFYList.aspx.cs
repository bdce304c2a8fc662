/*
 * Lists a card's inpatient charges per stay and per day, with each day linking to ZYFYDetail.
 * Page_Load reads wid, openid and cardno and, on first load, copies them into hidden fields and
 * calls GetFYQD; StartDate is never assigned here, so it stays "". GetFYQD fetches ZY_BRSYK rows
 * with blh equal to cardno and brzt not '9'. If any exist and IsOwnCard(openid, cardno) passes, it
 * sums zje per day for each stay, first from VW_BRFYMXK and then from ZY_NBRFYMXK. Each source
 * with data adds a header row with the stay total, followed by one linked row per day.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.DBUtility;
using System.Data;

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class ZYFYList : SelraDex.Web.weixin.WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string cardno = "";
        public string StartDate = "";
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            cardno = MyCommFun.QueryString("cardno");
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidCardNo.Value = cardno;
                // StartDate is still "" here, so the hidden field and GetFYQD's start argument are
                // empty.
                hidStartDate.Value = StartDate;
                GetFYQD(hidCardNo.Value.ToString(), hidStartDate.Value.ToString());

                // The same four-link menu as ZYFYDetail, with the same layered encoding.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + ScriptUrlParam(hidopenid.Value.ToString()) + "&wid=" + ScriptUrlParam(hidwid.Value.ToString()) + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + UrlParam(hidwid.Value.ToString()) + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubling quotes keeps cardno and syxh inside their quoted literals in the queries
            // below.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 编码写入HTML属性中的URL参数值
        /// </summary>
        private static string UrlParam(string value)
        {
            // e.g. a value of x=1 becomes x%3d1, so it cannot start a new query parameter.
            return HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(value ?? ""));
        }

        /// <summary>
        /// 编码写入脚本字符串中的URL参数值
        /// </summary>
        private static string ScriptUrlParam(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value ?? "")));
        }

        /// <summary>
        /// 获取已扣费用明细列表
        /// </summary>
        /// <param name="cadno">住院号(卡号)</param>
        protected void GetFYQD(string cadno, string start)
        {
            // hj is reset before each source's sum, so each header shows one stay's total from one
            // source.
            decimal hj = new decimal(0);
            // Rows with brzt '9' are left out, and the largest syxh comes first.
            string eprosql = "select * from ZY_BRSYK   where blh = '" + SqlText(cardno) + "' and brzt!='9' order by syxh desc";
            DataTable dsepro = DbHelperSQL.QueryHIS(eprosql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
            // Here IsOwnCard receives cardno itself; the query already requires blh = cardno,
            // matching the blh that ZYFYDetail passes.
            if (dsepro.Rows.Count > 0 && IsOwnCard(openid, cardno))
            {
                #region 住院
                for (int m = 0; m < dsepro.Rows.Count; m++)
                {

                    // T-SQL substring starting at 0 with length 9 returns the first 8 characters
                    // of zxrq. Days are then grouped and sorted in descending string order.
                    string epassql1 = "select substring(zxrq,0,9) as 'riqi',sum(zje) as 'feiyong' from  VW_BRFYMXK where syxh='" + SqlText(dsepro.Rows[m]["syxh"].ToString()) + "' group by substring(zxrq,0,9) order by substring(zxrq,0,9) desc";
                    DataTable dsepass1 = DbHelperSQL.QueryHIS(epassql1, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (dsepass1.Rows.Count > 0)
                    {
                        hj = new decimal(0);
                        for (int j = 0; j < dsepass1.Rows.Count; j++)
                        {
                            // e.g. daily totals 123.4500 and 127.4500 give hj 250.9000, which the
                            // header trims to 250.90.
                            hj = hj + Convert.ToDecimal(dsepass1.Rows[j]["feiyong"].ToString());
                        }
                        // ryrq is cut to its first 8 characters, and hj loses its last two
                        // characters.
                        InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">入院时间：" + dsepro.Rows[m]["ryrq"].ToString().Substring(0, 8) + "</font></h4></div><div class=\"ui-list-action\"><font color=\"#63B8FF\">汇总：" + hj.ToString().Substring(0, hj.ToString().Length - 2) + "</font></div></li>";
                        for (int j = 0; j < dsepass1.Rows.Count; j++)
                        {
                            // cardno in the link carries the stay's syxh, because ZYFYDetail looks
                            // up ZY_BRSYK by syxh = cardno. StartDate carries riqi, the
                            // 8-character prefix its date range starts from.
                            InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"ZYFYDetail.aspx?openid=" + UrlParam(openid) + "&cardno=" + UrlParam(dsepro.Rows[m]["syxh"].ToString()) + "&wid=" + wid + "&StartDate=" + UrlParam(dsepass1.Rows[j]["riqi"].ToString()) + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dsepass1.Rows[j]["riqi"].ToString()) + "]</font></h4></div><div class=\"ui-list-action\">" + dsepass1.Rows[j]["feiyong"].ToString().Substring(0, dsepass1.Rows[j]["feiyong"].ToString().Length - 2) + "元</div></li>";
                        }
                    }
                    // Second source with the same steps; a stay with rows in both sources gets two
                    // header blocks.
                    string epassql = "select substring(zxrq,0,9) as 'riqi',sum(zje) as 'feiyong' from  THIS4_HIS.dbo.ZY_NBRFYMXK where syxh='" + SqlText(dsepro.Rows[m]["syxh"].ToString()) + "' group by substring(zxrq,0,9) order by substring(zxrq,0,9) desc";
                    DataTable dsepass = DbHelperSQL.QueryHIS(epassql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (dsepass.Rows.Count > 0)
                    {
                        hj = new decimal(0);
                        for (int j = 0; j < dsepass.Rows.Count; j++)
                        {
                            hj = hj + Convert.ToDecimal(dsepass.Rows[j]["feiyong"].ToString());
                        }
                        InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">入院时间：" + dsepro.Rows[m]["ryrq"].ToString().Substring(0, 8) + "</font></h4></div><div class=\"ui-list-action\"><font color=\"#63B8FF\">汇总：" + hj.ToString().Substring(0, hj.ToString().Length - 2) + "</font></div></li>";
                        for (int j = 0; j < dsepass.Rows.Count; j++)
                        {
                            InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"ZYFYDetail.aspx?openid=" + UrlParam(openid) + "&cardno=" + UrlParam(dsepro.Rows[m]["syxh"].ToString()) + "&wid=" + wid + "&StartDate=" + UrlParam(dsepass.Rows[j]["riqi"].ToString()) + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + HttpUtility.HtmlEncode(dsepass.Rows[j]["riqi"].ToString()) + "]</font></h4></div><div class=\"ui-list-action\">" + dsepass.Rows[j]["feiyong"].ToString().Substring(0, dsepass.Rows[j]["feiyong"].ToString().Length - 2) + "元</div></li>";
                        }
                    }
                }
                #endregion
            }
            else
            {
                // Shown both when no stay row matches and when IsOwnCard fails.
                InfoList += "<ul class=\"ui-list ui-list-text ui-border-tb\"> <li class=\"ui-border-t\"> <p>住院序号已经作废!</p></li> </ul> ";
            }

        }
    }
}

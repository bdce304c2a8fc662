/*
 * Lists a card holder's examination reports for a visitor identified by openid, as HTML fragments
 * the page markup writes out. Page_Load reads wid, openid, cardno and cardtype from the request.
 * On the first request it stores them in hidden fields, fills InfoList through GetJJList and
 * builds the BottomMenu links. GetJJList requires the card to be in YY_UserDetail and IsOwnCard to
 * pass. It then queries reports by hospital or card number and emits one list item per report
 * whose status is high enough.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.Web.weixin;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class JJList : WeiXinPage
    {
        public string openid = "";
        public int wid = 0;
        public string cardno = "";
        public string cardtype = "";
        /// <summary>
        /// Public so the markup can emit them; both start empty and are only appended to.
        /// </summary>
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = SelraDex.Common.MyCommFun.RequestInt("wid");
            openid = SelraDex.Common.MyCommFun.QueryString("openid");

            cardno = SelraDex.Common.MyCommFun.QueryString("cardno");
            cardtype = SelraDex.Common.MyCommFun.QueryString("cardtype");
            // Neither string is built on a postback.
            if (!IsPostBack)
            {
                #region 初始化页面
                //初始化页面
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidCardNo.Value = cardno;
                hidcardtype.Value = cardtype;
                // Must run after the hidden fields are set, because GetJJList reads hidwid and
                // hidopenid.
                GetJJList(hidCardNo.Value.ToString(), hidcardtype.Value.ToString());//得到检验列表

                // openid is URL-encoded before it goes into query strings; wid comes from
                // RequestInt and is inserted as an integer.
                string openidParam = HttpUtility.UrlEncode(hidopenid.Value.ToString());
                this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid="
                              + openidParam + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";

                this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";
                this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + hidwid.Value.ToString() + "&openid=" + openidParam + "\">手机预约</a></li>";
                // This link uses a fixed wid=3 rather than the page's wid.
                this.BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                #endregion
            }
        }


        //============得到检验======jiancha==============
        protected void GetJJList(string cadno, string cardtype)
        {
            // Uses the cardno field, not the cadno argument; Page_Load passes the same value, so
            // the two agree. Single quotes are doubled before both queries use it.
            string safeCardNo = (cardno ?? "").Replace("'", "''");
            //先从YY_UserDetail表里面查询
            string chaxun = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel FROM YY_UserDetail  WHERE cardno='" + safeCardNo + "'";
            DataTable dt = DbHelperSQL.Query(chaxun).Tables[0];
            // If the card is unknown or IsOwnCard returns false, nothing is appended, so the page
            // shows neither items nor a "not found" message.
            if (dt.Rows.Count > 0 && IsOwnCard(openid, cardno))
            {
                string sql = @"SELECT  ins.InstName AS bglx ,  CAST(ls.ApplyNo AS VARCHAR) AS bgid ,  
CONVERT(varchar(100), ls.ApplyTime, 112) as jcsj,  ls.PatName AS hzxm ,  ls.BedNo AS ch ,  
ls.ApplyDoctorName AS sqys ,  ls.ReportDoctorName AS bgys ,  ls.VerifyDoctorName AS shys ,  '''' AS sfdx ,  
( CASE ins.SubSysCode  WHEN 'ris_cs' THEN '超声报告' WHEN 'ris_bl' THEN '病理报告'  WHEN 'ris_fs' THEN '放射报告'
WHEN 'ris_hy' THEN '核医报告'  WHEN 'ris_jr' THEN '介入科报告'  WHEN 'ris_nd' THEN '脑电报告'  
WHEN 'ris_nj' THEN '内镜报告'  WHEN 'ris_xd' THEN '心电报告'  ELSE '报告'  END ) AS jcxm ,  
( SELECT ItemResult  FROM RIS_Result  WHERE     ApplyNo = ls.ApplyNo   AND ItemCode = 'BW'  
) AS jcbw ,  ( SELECT ItemResult  FROM RIS_Result  WHERE ApplyNo = ls.ApplyNo  AND ItemCode = 'JCSJ'  
) AS jcqk ,  ( SELECT  ItemResult  FROM RIS_Result  WHERE  ApplyNo = ls.ApplyNo  
AND ItemCode = 'JCJL'  ) AS jcjg ,  CAST(ls.ApplyNo AS VARCHAR) AS id  ,ls.Status as zhuangtai 
FROM    ris_list ls ( NOLOCK )  INNER JOIN instrument ins ( NOLOCK ) ON ls.ReportID = ins.InstID ";

                // Branches on the card type stored in YY_UserDetail, not the cardtype argument:
                // "住院号" searches HospNo and anything else searches CardNo, newest ApplyNo first.
                if (dt.Rows[0]["cardtype"].ToString() == "住院号")
                    sql += "WHERE ls.HospNo ='" + safeCardNo + "'  ORDER BY ls.ApplyNo desc";
                else
                    sql += "WHERE ls.CardNo ='" + safeCardNo + "'  ORDER BY ls.ApplyNo desc";

                DataTable dtBBDT = DbHelperSQL.QueryHIS(sql, Convert.ToInt32(hidwid.Value.ToString()), "RIS").Tables[0];

                if (dtBBDT.Rows.Count > 0)
                {
                    string openidParam = HttpUtility.UrlEncode(hidopenid.Value.ToString());
                    for (int i = 0; i < dtBBDT.Rows.Count; i++)
                    {
                        // Only reports with Status 60 or above are listed; for example 55 is
                        // skipped and 60 is shown. A NULL status becomes "", and Convert.ToInt32
                        // then throws FormatException. If every row is below 60, the list stays
                        // empty with no message.
                        if (Convert.ToInt32(dtBBDT.Rows[i]["zhuangtai"].ToString()) >= 60)
                            this.InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"JJDetail.aspx?jcid=" + dtBBDT.Rows[i]["bgid"].ToString() + "&openid=" + openidParam + "&wid=" + hidwid.Value.ToString() + "\"><div class=\"ui-list-info\"><h4>[序号<font color=\"#339ee2\">" + dtBBDT.Rows[i]["bgid"].ToString() + "</font>时间<font color=\"#339ee2\">" + dtBBDT.Rows[i]["jcsj"].ToString() + "</font>]</h4></div><div class=\"ui-list-action\">" + dtBBDT.Rows[i]["bglx"].ToString() + "检查</div></li>";
                    }
                }
                else
                {
                    InfoList += "<li class=\"ui-border-t\" data-href=\"#\">没有查询到检查报告</li>";
                }
            }
        }
    }
}

/*
 * Lists a patient's payment records for WeChat users. Page_Load reads cardno on every request and
 * calls GetJFRecord on the first one. GetJFRecord goes from the card number to patid in SF_BRXXK,
 * then to the active (jlzt = 0) YY_JZBRK row for xh and the balance yjye. It then reads the
 * deposit rows in YY_JZBRYJK for that xh. Everything is appended as <li> items to InfoList, and
 * nothing is appended when the card or the YY_JZBRK row is not found.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.Web.weixin;
using SelraDex.DBUtility;
using System.Data.SqlClient;
using System.Data;
using SelraDex.Common;
using SelraDex.Model;


namespace SelraDex.Web.chengshifuwu
{
    public partial class jfrecord : WeiXinPage
    {
        public string cardtype = "";
        public string cardno = "";
        public string InfoList = "";
        /// <summary>
        /// 微信用户接口
        /// </summary>
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        /// <summary>
        /// 用户接口
        /// </summary>
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            cardno = MyCommFun.QueryString("cardno");
            if (!IsPostBack)
            {
                GetJFRecord(cardno);
            }
        }

        protected void GetJFRecord(string cadno)
        {
            //查询病人ID
            string strsql = "select * from SF_BRXXK   where cardno = '" + cardno.Replace("'", "''") + "'";
            DataTable dt = DbHelperSQL.QueryHIS(strsql, 68, "HIS").Tables[0];
            if (dt.Rows.Count > 0)
            {
                //根据病人ID取主卡号
                string strsql1 = " select  xh,yjye from YY_JZBRK(nolock) where patid= " + dt.Rows[0]["patid"].ToString() + " and jlzt = 0 ";
                DataTable dt1 = DbHelperSQL.QueryHIS(strsql1, 68, "HIS").Tables[0];

                string shuekaye = "";
                string strsql11 = "select  xh,yjye from YY_JZBRK(nolock) where patid='" + dt.Rows[0]["patid"].ToString() + "' and jlzt = 0";
                DataTable dt11 = DbHelperSQL.QueryHIS(strsql11, 68, "HIS").Tables[0];
                if (dt11.Rows.Count > 0)
                {
                    shuekaye = dt11.Rows[0]["yjye"].ToString();
                    // The amount is cut two characters after the dot; for example, "123.4567"
                    // becomes "123.45".
                    shuekaye = shuekaye.Substring(0, shuekaye.IndexOf(".") + 3);
                }
                else
                {
                    shuekaye = "0.00";
                }

                if (dt1.Rows.Count > 0)
                {
                    // czyh codes map to payment channel labels. SQL Server's substring(lrrq,0,14)
                    // returns the first 13 characters, because position 0 lies before the string.
                    // Rows are sorted newest first by that text.
                    string strsql2 = @"select case czyh when '8888888' then '医讯通' when '888888' then '微信支付' else '窗口支付' end as czlx,substring(lrrq,0,14) as czsj,jje
 from YY_JZBRYJK where jlzt='0' and czlb='0' and jzxh='" + dt1.Rows[0]["xh"].ToString() + "' order by czsj desc";
                    DataTable dt22 = DbHelperSQL.QueryHIS(strsql2, 68, "HIS").Tables[0];
                    if (dt22.Rows.Count > 0)
                    {
                        // The balance line comes first, followed by one item per deposit row.
                        InfoList = InfoList +
                                   " <li class=\"ui-border-t\" data-href=\"#\"><font color=\"#FF0000\">[当前卡余额]" +
                                   shuekaye + "      元</font>";
                        for (int i = 0; i < dt22.Rows.Count; i++)
                        {

                            InfoList = InfoList +
                                       " <li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[" +
                                       dt22.Rows[i]["czlx"].ToString() + "]</font>" + dt22.Rows[i]["czsj"].ToString() +
                                       " 金额:" +
                                       dt22.Rows[i]["jje"].ToString()
                                           .Substring(0, dt22.Rows[i]["jje"].ToString().IndexOf(".") + 3) + "</li>";
                        }

                    }
                    else
                    {
                        // Shown only when the card has an active YY_JZBRK row but no deposit rows.
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"#\"><font color=\"#FF0000\">[温馨提醒]没有查询到缴费记录!</font>";
                    }
                }
            }
        }
    }
}

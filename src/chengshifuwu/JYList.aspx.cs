/*
 * Lists the lab reports of one card from the LIS database as HTML items in InfoList, each linking
 * to JYDetail.aspx by report number. On the first request, Page_Load copies cardno and cardtype
 * from the query string into hidden fields, and GetJJList reads them back. It filters on the
 * hospital-number column when the type is 住院号 and on the card-number column otherwise.
 */
using System;
using System.Linq;
using System.Web;
using SelraDex.Model;
using SelraDex.DBUtility;
using SelraDex.Web.weixin;
using SelraDex.Common;
using SelraDex.WeiXinComm;
using System.Data;
namespace SelraDex.Web.chengshifuwu
{
    public class JYList : WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.HiddenField hidCardNo;
        protected System.Web.UI.WebControls.HiddenField hidcardtype;

        public string cardno = "";
        public string cardtype = "";
        public string InfoList = "";

        protected void Page_Load(object sender, EventArgs e)
        {

            cardno = MyCommFun.QueryString("cardno");
            cardtype = MyCommFun.QueryString("cardtype");

            if (!IsPostBack)
            {
                //判断是否类微信端访问
                OnlyWeiXinLook();
                hidCardNo.Value = cardno;
                hidcardtype.Value = cardtype;


                GetJJList(hidCardNo.Value.ToString(), hidcardtype.Value.ToString());
            }
        }


        protected void GetJJList(string cadno, string cardtype)
        {
            // CONVERT style 112 renders ReceiveTime as an eight-digit yyyymmdd string. The inner
            // joins drop reports whose instrument or exam class has no match.
            string sql = @" select e.ExamName+'报告' as bglx,
                        CAST(a.ApplyNo AS VARCHAR) as bgid  ,
                        CONVERT(varchar(100), a.ReceiveTime, 112) as jcsj,
                        a.Status as zhuangtai
                       from Lis_List as a
 
INNER JOIN dbo.Lis_Instrument d  (nolock) ON d.InstID=a.InstID          
INNER JOIN dbo.Lis_ExamClass e  (nolock) ON e.ExamCode=d.ExamCode";
           



            // Reads the hidden field rather than the cardtype parameter; Page_Load passes that
            // same value, so the two agree.
            if (hidcardtype.Value.ToString() == "住院号")
            {
                sql += " WHERE a.HospNo ='" + (cadno ?? "").Replace("'", "''") + "'  ORDER BY a.ReceiveTime desc";
            }
            else
            {
                sql += " where  a.CardNo = '" + (cadno ?? "").Replace("'", "''") + "'   order by  a.ReceiveTime desc";
            }
            DataTable Data = DbHelperSQL.QueryHIS(sql, 3, "LIS").Tables[0];

            
            // Rows are listed only when the card number equals the one held in Session under
            // SessionCardNo. Otherwise the not-found item is shown, just as when no rows come
            // back.
            if (Data.Rows.Count > 0 && cadno == (Session[SessionCardNo] as string))
            {
                for (int i = 0; i < Data.Rows.Count; i++)
                {
                    // Only reports with Status above 3 get an item. A non-numeric status makes
                    // Convert.ToInt32 throw, and if every row is 3 or lower, InfoList stays empty.
                    if (Convert.ToInt32(Data.Rows[i]["zhuangtai"].ToString()) >3)
                    {
                        InfoList += "<li class=\"ui-border-t\" data-href=\"JYDetail.aspx?jcid="
                             + Data.Rows[i]["bgid"].ToString() + "\">"
                     + Data.Rows[i]["bglx"].ToString() + "[序号<font color=\"#339ee2\">"
                     + Data.Rows[i]["bgid"].ToString() + "</font>时间<font color=\"#339ee2\">" + Data.Rows[i]["jcsj"].ToString()
                     + "</font>]</li>";
 
                    }
                   
                    }
                       
            }else{
                InfoList += "<li class=\"ui-border-t\" data-href=\"#\">没有查询到检验报告</li>";
            }
        }
    }
}

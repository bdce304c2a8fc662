/*
 * Renders one lab report's results as table rows in InfoList, plus the shared bottom menu. On the
 * first request Page_Load stores wid, openid and jcid in hidden fields and calls GetJYDetail.
 * GetJYDetail first uses a parameterized query to check that the report's card or hospital number
 * belongs to openid. It then runs a batch that copies the report's result rows into a temp table
 * and joins them to item names. A two-column 'F' result carries a message instead of data.
 */
using System;
using System.Linq;
using System.Web;
using SelraDex.Model;
using SelraDex.DBUtility;
using SelraDex.Web.weixin;
using SelraDex.Common;
using System.Data;
using System.Data.SqlClient;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.sytaren.chaxun
{
    public class JYDetail : WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.HiddenField hidwid;
        protected System.Web.UI.WebControls.HiddenField hidopenid;
        protected System.Web.UI.WebControls.HiddenField hidjcid;

        public string openid = "";
        public int wid = 0;
        public string jcid = "";
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            //判断是否类微信端访问
            OnlyWeiXinLook();
           
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            jcid = MyCommFun.QueryString("jcid");

            // Everything below runs only on the first request, so a postback renders an empty
            // table and menu.
            if (!IsPostBack)
            {
                hidopenid.Value         = openid;
                hidwid.Value            = wid.ToString();
                 hidjcid.Value           = jcid;  


                GetJYDetail(hidjcid.Value.ToString());

                // Built after GetJYDetail from the hidden fields. The openid is URL-encoded and
                // then JavaScript-encoded, because it lands inside a quoted string in onclick.
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(hidopenid.Value.ToString()))
                               + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";

                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";

                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + hidwid.Value.ToString() + "&openid=" + HttpUtility.UrlEncode(hidopenid.Value.ToString()) + "\">手机预约</a></li>";

                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        protected void GetJYDetail(string jcid)
        {
            // Uses the wid field taken from the query string, while the report batch below uses
            // hidwid; both hold the same value on the first request.
            DataTable report = DbHelperSQL.QueryHIS("select CardNo, HospNo from Lis_List where ApplyNo=@jcid", wid, "LIS", new SqlParameter("@jcid", jcid ?? "")).Tables[0];
            // The report's CardNo or HospNo must pass IsOwnCard for this openid. Otherwise, or
            // when no Lis_List row matches, jcid is blanked, so the batch below runs with an empty
            // apply number instead of the requested one.
            if (report.Rows.Count == 0 || !(IsOwnCard(openid, report.Rows[0]["CardNo"].ToString()) || IsOwnCard(openid, report.Rows[0]["HospNo"].ToString())))
            {
                jcid = "";
            }


            // Lis_Result is left-joined, so a report without results still yields one row with
            // null item fields. jg is the trimmed result and unit, followed by ↓, ↑ or P for
            // HIGHLOWFLAG L, H or P. ckz is the reference range plus unit, and syxh is the trimmed
            // CureNo when WardOrReg is 0, 1 or 2. If the insert adds no rows, @@ROWCOUNT is 0 and
            // the batch returns 'F' with a message.
            string sql = "create table #t(        " +
                        "bglx     varchar(100),        " +
                        "bgid      varchar(100),        " +
                        "jcsj      varchar(100),        " +
                        "hzxm      varchar(100),        " +
                        "ch   varchar(100),        " +
                        "bgys   varchar(100),        " +
                        "sqys   varchar(100),        " +
                        "shys   varchar(100),        " +
                        "syxh   varchar(100),        " +
                        "jyxm   varchar(100),        " +
                        "blh   varchar(100),        " +
                        "jg   varchar(100),        " +
                        "ckz   varchar(1000),        " +
                        "jy   varchar(100),    " +
                        "id varchar(100)) " +
                        "insert into #t(bglx,bgid,jcsj,hzxm,ch,bgys,sqys,shys,syxh,jyxm,blh,jg,ckz,jy,id ) " +
                        "SELECT e.ExamName+'报告' as bglx  ,CAST(a.ApplyNo AS VARCHAR) as bgid  ,CONVERT(varchar(100), a.ReceiveTime, 112) as jcsj  ," +
                        "a.PatName as hzxm ,a.BedNo as ch,a.RegisterName as bgys ,a.ToDocName as sqys ,          " +
                        "a.VerifierName as shys ,  case            " +
                        "when a.WardOrReg=1 then  LTRIM(a.CureNo)        " +
                        "when a.WardOrReg in (0,2) then LTRIM(a.CureNo)       else '' end as syxh,CAST(b.ItemCode AS VARCHAR) as jyxm ,CAST(a.HospNo AS VARCHAR) as blh," +
                        " case           " +
                        "when b.HIGHLOWFLAG='L' then RTRIM(LTRIM(ISNULL(b.RESULT,'')))+RTRIM(LTRIM(ISNULL(b.UNIT,'')))+'↓'     " +
                        "when b.HIGHLOWFLAG='H' then RTRIM(LTRIM(ISNULL(b.RESULT,'')))+RTRIM(LTRIM(ISNULL(b.UNIT,'')))+'↑'     " +
                        "when b.HIGHLOWFLAG='P' then RTRIM(LTRIM(ISNULL(b.RESULT,'')))+RTRIM(LTRIM(ISNULL(b.UNIT,'')))+'P'      " +
                        "else RTRIM(LTRIM(ISNULL(b.RESULT,'')))+RTRIM(LTRIM(ISNULL(b.UNIT,''))) end as jg, b.REFERENCERANGE " +
                        "+RTRIM(LTRIM(ISNULL(b.UNIT,''))) as ckz ,'' as jy , " +
                        "CAST(a.ApplyNo AS VARCHAR) AS id   " +
                        "FROM dbo.Lis_List AS a " +
                        "         LEFT OUTER JOIN dbo.Lis_Result AS b ON a.ApplyNo = b.ApplyNo          " +
                        "INNER JOIN dbo.Lis_Instrument d  (nolock) ON d.InstID=a.InstID          " +
                        "INNER JOIN dbo.Lis_ExamClass e  (nolock) ON e.ExamCode=d.ExamCode  " +
                        "where 1=1 and a.ApplyNo = '" + (jcid ?? "").Replace("'", "''") + "'   "
                        +" if @@ROWCOUNT = 0  " +
                        "begin  " +
                        " select 'F','没有查询到检查结果信息！'  " +
                        " return  "+
                        "end  " +
                        "select a.bglx, a.bgid, a.jcsj, a.hzxm, a.ch, a.bgys, a.sqys, a.shys, a.syxh, " +
                        "b.ItemName as jyxm, a.blh,    "+
                        "a.jg, a.ckz, a.jy from #t a left join dbo.Lis_item b on a.jyxm=b.ItemCode collate Chinese_PRC_CI_AS       " +
                        "where 1=1 order by jcsj desc,bgid"
                            ;

            // The final select joins #t.jyxm to Lis_item.ItemCode under an explicit
            // Chinese_PRC_CI_AS collation, giving both sides of that comparison one collation. It
            // returns fourteen columns, sorted by jcsj descending and then bgid.
            DataTable Data = DbHelperSQL.QueryHIS(sql, Convert.ToInt32(hidwid.Value.ToString()), "LIS").Tables[0];

            // Fourteen columns means data; the two-column 'F' row goes to the else branch.
            if (Data.Columns.Count > 2)
            {

                for (int i = 0; i < Data.Rows.Count; i++)
                {
                    // jyxm is the item name from the left join with Lis_item. It is empty when the
                    // report has no result row or its item code has no name, and such rows show
                    // 暂未发布结果.
                    if (string.IsNullOrEmpty(Data.Rows[i]["jyxm"].ToString()))
                    {
                        InfoList += "<tr><td colspan=\"3\"><font color=\"#339ee2\">暂未发布结果</font></td></tr>";
                    }
                    else
                    {
                        // Each result row shows the item name, the flagged result and the
                        // reference range in three cells.
                        InfoList += " <tr><td>" + Data.Rows[i]["jyxm"].ToString() + "</td><td>" +
                        "<font color=\"#339ee2\">" + Data.Rows[i]["jg"].ToString() + "</font></td><td>" + Data.Rows[i]["ckz"].ToString()
                        + "</td></tr>";
                    }
                }
                    
            }else{
                // Column 1 of the 'F' row holds the message text.
                InfoList += "<tr><td colspan=\"3\"><font color=\"#339ee2\">" + Data.Rows[0][1].ToString() + "</font></td></tr>";
                
            }
        }

    }
}

/*
 * Shows the result items of one ApplyNo, given as jcid, to the WeChat user. Page_Load reads jcid,
 * stores it in a hidden field and passes it to GetJJDetail. That method runs one SQL batch on the
 * LIS connection, which copies the matching rows into a temp table and returns either a two-column
 * failure row or the detail rows. GetJJDetail then turns the returned rows into table-row HTML in
 * InfoList.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.DBUtility;
using SelraDex.Common;

namespace SelraDex.Web.chengshifuwu
{
    public partial class JYDetail : weixin.WeiXinPage
    {
        public string jcid = "";
        public string InfoList = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            jcid = SelraDex.Common.MyCommFun.QueryString("jcid");
            // Only the first load checks WeChat access and builds the list.
            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                this.hidjcid.Value = jcid;
                
                GetJJDetail(this.hidjcid.Value.ToString());
            }
        }

        protected void GetJJDetail(string jcid)
        {
            // A null jcid becomes empty, and single quotes are doubled before the value goes into
            // the ApplyNo literal.
            string safejcid = (jcid ?? "").Replace("'", "''");
            // The temp table holds one row per result item, and @cardno must match either CardNo
            // or HospNo. The jg column is the trimmed result plus unit, with ↓ added for flag L, ↑
            // for H and P for P. For example, result 3.2, unit mmol/L and flag L give 3.2mmol/L↓.
            string sqlstr = @"create table #t(        
bglx     varchar(100),        
bgid      varchar(100),        
jcsj      varchar(100),        
hzxm      varchar(100),        
ch   varchar(100),        
bgys   varchar(100),        
sqys   varchar(100),        
shys   varchar(100),        
syxh   varchar(100),        
jyxm   varchar(100),        
blh   varchar(100),        
jg   varchar(100),        
ckz   varchar(1000),        
jy   varchar(100),    
id varchar(100)) 

insert into #t(bglx,bgid,jcsj,hzxm,ch,bgys,sqys,shys,syxh,jyxm,blh,jg,ckz,jy,id )
SELECT e.ExamName+'报告' as bglx  ,CAST(a.ApplyNo AS VARCHAR) as bgid  ,CONVERT(varchar(100), a.ReceiveTime, 112) as jcsj  ,
a.PatName as hzxm ,a.BedNo as ch,a.RegisterName as bgys ,a.ToDocName as sqys ,          
a.VerifierName as shys ,  case            when a.WardOrReg=1 then  LTRIM(a.CureNo)        
when a.WardOrReg in (0,2) then LTRIM(a.CureNo)       else '' end as syxh,CAST(b.ItemCode AS VARCHAR) as jyxm ,CAST(a.HospNo AS VARCHAR) as blh,
 case           
when b.HIGHLOWFLAG='L' then RTRIM(LTRIM(ISNULL(b.RESULT,'')))+RTRIM(LTRIM(ISNULL(b.UNIT,'')))+'↓'     
when b.HIGHLOWFLAG='H' then RTRIM(LTRIM(ISNULL(b.RESULT,'')))+RTRIM(LTRIM(ISNULL(b.UNIT,'')))+'↑'     
when b.HIGHLOWFLAG='P' then RTRIM(LTRIM(ISNULL(b.RESULT,'')))+RTRIM(LTRIM(ISNULL(b.UNIT,'')))+'P'      
else RTRIM(LTRIM(ISNULL(b.RESULT,'')))+RTRIM(LTRIM(ISNULL(b.UNIT,''))) end as jg, b.REFERENCERANGE +RTRIM(LTRIM(ISNULL(b.UNIT,''))) as ckz ,
''as jy ,  CAST(a.ApplyNo AS VARCHAR) AS id   
FROM dbo.Lis_List AS a          LEFT OUTER JOIN dbo.Lis_Result AS b ON a.ApplyNo = b.ApplyNo          
INNER JOIN dbo.Lis_Instrument d  (nolock) ON d.InstID=a.InstID          
INNER JOIN dbo.Lis_ExamClass e  (nolock) ON e.ExamCode=d.ExamCode  
where 1=1 and a.ApplyNo = '" + safejcid + @"' and (a.CardNo=@cardno or a.HospNo=@cardno)   ";

            // If the insert copied nothing, the batch returns a single row with two columns, a
            // flag and a message, and stops. Otherwise it returns the detail rows with ItemName in
            // place of the item code.
            sqlstr = sqlstr + @" if @@ROWCOUNT = 0  
begin  
 select 'F','没有查询到检查结果信息！'  
 return  
end  

select a.bglx, a.bgid, a.jcsj, a.hzxm, a.ch, a.bgys, a.sqys, a.shys, a.syxh, b.ItemName as jyxm, a.blh,    
 a.jg, a.ckz, a.jy from #t a left join dbo.Lis_item b on a.jyxm=b.ItemCode collate Chinese_PRC_CI_AS       
where 1=1 order by jcsj desc,bgid";

            // A missing session card number is sent as NULL. NULL matches no row, so the failure
            // message is shown.
            DataTable qt = DbHelperSQL.QueryHIS(sqlstr, 3, "LIS", new SqlParameter("@cardno", Session[SessionCardNo] ?? DBNull.Value)).Tables[0];
            // More than two columns means detail rows came back; the two-column failure row goes
            // to the else branch.
            if (qt.Columns.Count > 2)
            {
                for (int i = 0; i < qt.Rows.Count; i++)
                {
                    // An empty jyxm means the left joins found no result or no item name, and such
                    // a row shows as not yet published.
                    if (string.IsNullOrEmpty(qt.Rows[i]["jyxm"].ToString()))
                    {
                        InfoList = InfoList + "<tr><td colspan=\"3\"><font color=\"#339ee2\">暂未发布结果</font></td></tr>";
                    }
                    else
                    {
                        InfoList = InfoList + " <tr><td>" + qt.Rows[i]["jyxm"].ToString() + "</td><td><font color=\"#339ee2\">" + qt.Rows[i]["jg"].ToString() + "</font></td><td>" + qt.Rows[i]["ckz"].ToString() + "</td></tr>";
                    }

                }
            }
            else
            {
                // Column 1 of the failure row holds the message text.
                InfoList = InfoList + "<tr><td colspan=\"3\"><font color=\"#339ee2\">" + qt.Rows[0][1].ToString() + "</font></td></tr>";
            }
        }
    }
}

/*
 * Shows the line items of one outpatient prescription. Page_Load loads the WeChat account by wid
 * and obtains an openid through MyCommFun.GetOpenId with that account's AppId and AppSecret. If no
 * openid results, it alerts and ends the response. On first load it stores wid and cfxh in hidden
 * fields, calls GetCFMX to render each item as an HTML list into InfoList, and builds BottomMenu
 * links carrying wid and openid.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using SelraDex.WeiXinComm;
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Common;
using SelraDex.Web.weixin;
namespace SelraDex.Web.sytaren.chaxun
{
    public partial class MZCFNewDetail : WeiXinPage
    {
        public int wid = 0;
        public string openid = "";
        public string cfxh = "";
        public string InfoList = "";
        public string BottomMenu = "";
        /// <summary>
        /// Created per page instance; used once to fetch the account model.
        /// </summary>
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            SelraDex.Model.wx_userweixin model = bll.GetModel(wid);
            // openid starts empty on every request and nothing in this class sets it earlier, so
            // an openid is fetched each time.
            if (openid == "" || openid == null)
                openid = model == null ? "" : MyCommFun.GetOpenId(model.AppId, model.AppSecret);
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                // Response.End stops the request, so nothing below runs when the openid is empty.
                Response.End();
                return;
            }
            cfxh = MyCommFun.QueryString("cfxh");
            if (!IsPostBack)
            {
                hidwid.Value = wid.ToString();
                hidcfxh.Value = cfxh;
                // Values round-trip through the hidden fields; wid is parsed back with
                // Convert.ToInt32.
                GetCFMX(hidcfxh.Value.ToString(), Convert.ToInt32(hidwid.Value.ToString()));
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + openid + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + openid + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }
        protected void GetCFMX(string cfxh, int wid)
        {
            // Rows with cd_idm above 0 are drugs joined to YK_YPCDMLK, and rows with cd_idm 0 are
            // other items joined to YY_SFXXMK. For a drug with ypsl 2, cfts 3, ylsj 10 and ykxs 5,
            // quantity is 6, unit price 2.0000 and total 12.00. Other items use ypsl and ylsj
            // directly, with total ypsl*ylsj rounded to two decimals. The text has no braces
            // besides {0}, so String.Format can fill it.
            string sql = @"create table #hjcfmxk  
(  
 ypmc ut_mc64 null,  
 ypsl ut_sl10 null,  
 ypdj ut_money null,  
 gg ut_mc32 null,  
 zje numeric(20,2) null  
)  
  
  
insert into #hjcfmxk(ypmc,ypsl,ypdj,gg,zje)  
select a.ypmc,  
  convert(numeric(20,2),a.ypsl*a.cfts) ypsl,  
  convert(numeric(20,4),a.ylsj/a.ykxs) as ypdj,  
  b.ypgg gg,  
convert(numeric(20,2),round(a.ypsl*a.ylsj*a.cfts/a.ykxs,2)) zje from SF_HJCFMXK a(nolock),YK_YPCDMLK b(nolock)   
WHERE cfxh = '{0}'  and cd_idm > 0  
and a.cd_idm = b.idm  
union all  
select a.ypmc,  
  convert(numeric(20,2),a.ypsl) ,  
  convert(numeric(20,4),a.ylsj) as ypdj,  
  b.xmgg gg,  
convert(numeric(20,2),round(a.ypsl*a.ylsj,2)) zje from SF_HJCFMXK a(nolock),YY_SFXXMK b(nolock)   
WHERE cfxh = '{0}' and cd_idm = 0  and a.ypdm = b.id   select * from #hjcfmxk";

            // The escaped cfxh fills both {0} placeholders; the table read is the final select
            // from #hjcfmxk.
            DataTable dt = DbHelperSQL.QueryHIS(String.Format(sql, (cfxh ?? "").Replace("'", "''")), wid, "HIS").Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each row becomes its own ul with five entries: name, quantity, unit price,
                    // specification and total.
                    InfoList += " <ul class=\"ui-list ui-list-text ui-border-tb\"><li class=\"ui-border-t\" data-href=\"#\"> <div class=\"ui-list-info\" ><h4><font color=\"#339ee2\">项目名称</font> </h4></div><div class=\"ui-badge-muted\"><font color=\"#339ee2\">" + dt.Rows[i]["ypmc"].ToString() + "</font></div></li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4>项目数量</h4></div><div class=\"ui-badge-muted\">" + dt.Rows[i]["ypsl"].ToString() + "</div>";
                    InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4> 项目单价</h4></div><div class=\"ui-badge-muted\"> " + dt.Rows[i]["ypdj"].ToString() + "</div>";
                    InfoList += "</li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4>项目规格</h4> </div><div class=\"ui-badge-muted\">" + dt.Rows[i]["gg"].ToString() + "</div>";
                    InfoList += " </li><li class=\"ui-border-t\" data-href=\"#\"><div class=\"ui-list-info\"><h4>项目金额</h4></div><div class=\"ui-badge-muted\">" + dt.Rows[i]["zje"].ToString() + "</div></li></ul>";
                }
            }
            else
            {
                // Shown when the prescription number yields no rows.
                InfoList += " <ul class=\"ui-list ui-list-text ui-border-tb\"><li class=\"ui-border-t\"> <div class=\"ui-list-info\"><h4>无法找到处方明细...</h4></div><div class=\"ui-badge-muted\"></div></li></ul>";

            }

        }
    }
}

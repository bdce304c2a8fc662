/*
 * Renders a WeChat page listing the charge items of one outpatient settlement. On first load it
 * resolves the visitor's openid, copies the sjh, cfxh and ghxh query values into hidden fields and
 * passes them to GetSJH. GetSJH runs one batch against the HIS database and turns each returned
 * row into an HTML table appended to InfoList. BottomMenu collects the footer links; both are
 * public string fields holding HTML. hidwid must be filled before GetSJH runs, because GetSJH
 * parses it to pick the database.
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

namespace SelraDex.Web.sytaren.chaxun
{
    public partial class CFLSJLDetail : SelraDex.Web.weixin.WeiXinPage
    {
        public int wid = 0;
        public string sjh = "";
        public string openid = "";
        public string cfxh = "";
        public string ghxh = "";
        public string InfoList = "";
        public string BottomMenu = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            // Query values are read on every request, postbacks included; the work below runs only
            // on the first load.
            wid = MyCommFun.RequestInt("wid");
            sjh = MyCommFun.QueryString("sjh");
            cfxh = MyCommFun.QueryString("cfxh");
            ghxh = MyCommFun.QueryString("ghxh");
            openid = MyCommFun.QueryString("openid");
            if (!IsPostBack)
            {
                hidwid.Value = wid.ToString();
                SelraDex.Model.wx_userweixin model = bll.GetModel(wid);
                // An openid missing from the query is fetched through GetOpenId with the account's
                // AppId and AppSecret; if no account exists for wid, openid stays empty and the
                // request ends with an alert.
                if (openid == "" || openid == null)
                {
                    openid = model == null ? "" : MyCommFun.GetOpenId(model.AppId, model.AppSecret);
                }
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    // Response.End stops the request here, so neither the item tables nor the
                    // footer menu are built.
                    Response.End();
                }
                else
                {
                    hidsjh.Value = sjh;
                    hidcfxh.Value = cfxh;
                    hidghxh.Value = ghxh;
                    GetSJH(hidsjh.Value.ToString(), hidcfxh.Value.ToString(), hidghxh.Value.ToString());
                    // openid is URL-encoded for the query string and then
                    // JavaScript-string-encoded, because it lands inside a single-quoted string
                    // within an onclick attribute.
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(openid)) + "&wid=" + wid + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
            }
        }

        /// <summary>
        /// Builds one T-SQL batch: a temp table #cfmxk, a lookup of ghsfbz for settlement sjh, then
        /// either registration items or prescription items inserted into the temp table, which the
        /// final SELECT returns. Each input has its single quotes doubled so it stays within its
        /// string literal.
        /// </summary>
        protected void GetSJH(string sjh, string cfxh, string ghxh)
        {
            string strSQL = @"create table #cfmxk  
(  
    lb     ut_bz         null,  
    ypdm   ut_xmdm       null,  
 ypmc   ut_mc64       null,  
 lcxmdm ut_xmdm       null,  
 lcxmmc ut_mc64       null,  
 ypsl   ut_sl10       null,  
 ypdj   ut_money      null,  
 gg    ut_mc32       null,  
 zje    numeric(20,2) null  
)  
  
declare @ghsfbz ut_bz  
select @ghsfbz=ghsfbz from VW_MZBRJSK (nolock) where sjh='" + (sjh ?? "").Replace("'", "''") + "'";
            // When ghsfbz is 0, rows come from VW_GHMXK for ghxh and all are tagged lb 2; the
            // total is price times quantity rounded to two places, e.g. xmdj 12.5 and xmsl 2 give
            // 25.00. If no VW_MZBRJSK row matches, @ghsfbz stays NULL, the test is not true and
            // the else branch runs.
            strSQL += @"if @ghsfbz=0--挂号  
begin  
 insert into #cfmxk(lb,ypdm,ypmc,lcxmdm,lcxmmc,ypsl,ypdj,gg,zje)  
 select 2,  
     xmdm,  
     xmmc,  
     '0',  
     '',  
     convert(numeric(20,2),xmsl) ypsl,  
     convert(numeric(20,4),xmdj) ypdj,  
     '' gg,  
        convert(numeric(20,2),round(xmdj*xmsl,2)) zje   
 from VW_GHMXK (nolock)  
 WHERE ghxh='" + (ghxh ?? "").Replace("'", "''") + "'   ";
            // Prescription rows take lb 1 when cd_idm is non-zero, with cd_idm replacing ypdm, and
            // lb 2 otherwise. With ypsl 2, cfts 1, ts 3, dwxs 1, ylsj 10 and ykxs 1: quantity
            // 2*1*3/1 = 6, unit price 10/1*1 = 10, total round(2*10*1*3/1, 2) = 60.00.
            strSQL += @"  end  
else  
begin  
 insert into #cfmxk(lb,ypdm,ypmc,lcxmdm,lcxmmc,ypsl,ypdj,gg,zje)  
 select case cd_idm when 0 then 2 else 1 end,  
     case cd_idm when 0 then ypdm else convert(varchar,cd_idm) end,  
     ypmc,  
     lcxmdm,  
     lcxmmc,  
     convert(numeric(20,2),ypsl*cfts*ts/dwxs) ypsl,  
     convert(numeric(20,4),ylsj/ykxs*dwxs)    ypdj,  
     ypgg gg,  
 convert(numeric(20,2),round(ypsl*ylsj*cfts*ts/ykxs,2)) zje   
 from VW_MZCFMXK (nolock)  
 WHERE cfxh='" + (cfxh ?? "").Replace("'", "''") + "'   end   select * from #cfmxk ";
            // The wid stored in the hidden field is parsed here, so an empty hidwid would make
            // Convert.ToInt32 throw.
            DataTable dt = SelraDex.DBUtility.DbHelperSQL.QueryHIS(strSQL, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // lb 1 rows get the 药品 category cell and lb 2 rows get 检查; the two templates
                    // differ only in that cell.
                    if (dt.Rows[i]["lb"].ToString() == "1")
                    {
                        InfoList += @"<table class=""ui-table ui-border-tb""><thead><tr><th style=""width:80px""><font color=""#339ee2"">名称</font></th><th colspan=""2""><font color=""#339ee2"">" + dt.Rows[i]["ypmc"].ToString() + @"</font> </th></tr><tr><th>类别</th><th>数量</th><th>总金额</th></tr></thead><tbody><tr><td>药品</td><td>" + dt.Rows[i]["ypsl"].ToString() + "</td><td>" + dt.Rows[i]["zje"].ToString() + "</td></tr><tr><td>规格</td><td colspan=\"2\">" + dt.Rows[i]["gg"].ToString() + "</td></tr></tbody></table>";
                    }
                    if (dt.Rows[i]["lb"].ToString() == "2")
                    {
                        InfoList += @"<table class=""ui-table ui-border-tb""><thead><tr><th style=""width:80px""><font color=""#339ee2"">名称</font></th><th colspan=""2""><font color=""#339ee2"">" + dt.Rows[i]["ypmc"].ToString() + @"</font> </th></tr><tr><th>类别</th><th>数量</th><th>总金额</th></tr></thead><tbody><tr><td>检查</td><td>" + dt.Rows[i]["ypsl"].ToString() + "</td><td>" + dt.Rows[i]["zje"].ToString() + "</td></tr><tr><td>规格</td><td colspan=\"2\">" + dt.Rows[i]["gg"].ToString() + "</td></tr></tbody></table>";
                    }
                }
            }
            else
            {
                // An empty result yields a single placeholder table instead of item tables.
                InfoList += "<table class=\"ui-table ui-border-tb\"><thead><tr><th><font color=\"#339ee2\">没有查询到信息</font></th></tr></thead></table>";
            }
        }

    }
}

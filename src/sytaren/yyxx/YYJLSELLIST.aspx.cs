/*
 * Lists one card's bookings from the current year. On the first request it works out the openid
 * the same way the card-picking page does, and takes the card's id from the query string.
 * GetAllCard first checks that the card belongs to that openid. It then maps the card number to a
 * patid in the hospital database and runs a batch that returns the bookings. Bookings with jlzt
 * '0' become links to YYJLSELDetail.aspx that carry the keys that page reads; all others are shown
 * greyed and cannot be opened.
 */
namespace SelraDex.Web.sytaren.yyxx
{
    using SelraDex.BLL;
    using SelraDex.Common;
    using SelraDex.DBUtility;
    using SelraDex.Model;
    using SelraDex.Web.weixin;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class YYJLSELLIST : WeiXinPage
    {
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        public string BottomMenu = "";
        protected HtmlForm form1;
        public string id = "";
        public string InfoList = "";
        public string openid = "";
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        public int wid = 0;

        private static string SqlText(string value)
        {
            return (value == null) ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// True when a YY_UserMain row has this openid and isguanzhu='1'.
        /// </summary>
        protected bool GetAllUser(string opid)
        {
            string strSql = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\nFROM         YY_UserMain where isguanzhu='1'  and openid='" + SqlText(opid) + "'";
            return (DbHelperSQL.Query(strSql).Tables[0].Rows.Count > 0);
        }

        /// <summary>
        /// Works on the single card named by the id query value, not on every card of the user.
        /// </summary>
        protected void GetAllCard(string opid)
        {
            // The lower bound is the first of January of this year. The upper bound is today's
            // yyyyMMdd with '24' appended, so the string comparison on lrrq still includes entries
            // whose text goes past today's date digits.
            DateTime time = new DateTime(DateTime.Now.Year, 1, 1);
            string strSql = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel\r\nFROM    YY_UserDetail WHERE id='" + SqlText(this.id) + "' AND mainid IN (SELECT id FROM YY_UserMain WHERE openid=@openid)";
            // The openid is passed as a parameter. If no card row comes back, InfoList stays empty
            // and no placeholder is added.
            DataTable table = DbHelperSQL.Query(strSql, new SqlParameter("@openid", opid ?? "")).Tables[0];
            if (table.Rows.Count > 0)
            {
                // The card number is trimmed before the lookup. Only the first patid returned is
                // used below.
                string patidSql = "SELECT patid FROM SF_BRXXK WHERE cardno='" + SqlText(table.Rows[0]["cardno"].ToString().Trim()) + "'";
                DataTable patient = DbHelperSQL.QueryHIS(patidSql, this.wid, "HIS").Tables[0];
                if (patient.Rows.Count > 0)
                {
                    // Creates the temp table #yyjlxx. A YY_CONFIG flag then chooses which of two
                    // inserts fills it. The first insert finds department and doctor names through
                    // GH_KM_PBZBMX and GH_GHKMK; the second uses GH_YY_PBZBMX with YY_KSBMK and
                    // YY_ZGBMK. This part stops right after "else begin".
                    string bookingSqlHead = " \r\n  \r\n set nocount on  \r\n  \r\ncreate  table #yyjlxx  \r\n(  \r\n yyxh ut_xh12 null,  \r\n ksdm ut_ksdm null,  \r\n ksmc ut_mc32 null,  \r\n ysdm ut_czyh null,  \r\n ysmc ut_mc32 null,  \r\n ghrq ut_rq16 null,  \r\n yyrq ut_rq16 null,  \r\n yyhx int null,  \r\n ghf  numeric(20,2) null,  \r\n ysje numeric(20,2) null,  \r\n zje numeric(20,2) null,  \r\n paytype ut_bz null,  \r\n jlzt ut_bz null,  \r\n zfzt ut_bz null,  \r\n zfjlzt ut_bz null,  \r\n bz varchar(100) null ,\r\n zjxh varchar(100) null\r\n)  \r\n\r\nif exists(select * from YY_CONFIG (nolock) where id = '1319' and config = '是')  \r\nbegin  \r\n insert into #yyjlxx(yyxh,ksdm,ksmc,ysdm,ysmc,ghrq,yyrq,yyhx,ghf,ysje,zje,paytype,jlzt,zfzt,zfjlzt,bz,zjxh)  \r\n select a.xh,a.ksdm,km.ksmc,a.ysdm,km.ysmc,a.yyrq,a.lrrq,a.yyxh,c.xmdj+d.xmdj,c.xmdj+d.xmdj,c.xmdj+d.xmdj,ISNULL(e.paytype,0),a.jlzt,ISNULL(e.zfzt,0),isnull(e.jlzt,-1),a.memo,a.zjxh  \r\n from GH_SH_GHYYK a(nolock) left join GH_KM_PBZBMX  b(nolock) on a.zjxh = b.pbmxid  \r\n          left join GH_GHKMK  km(nolock) on b.pbkm = km.kmdm  \r\n          inner  join GH_GHFBFLK fb(nolock) on km.fbdm = fb.fbdm  \r\n          inner join YY_SFXXMK c(nolock) on fb.ghfdm = c.id  \r\n          inner join YY_SFXXMK d(nolock) on fb.zlfdm = d.id  \r\n          left join YY_PAYDETAILK e(nolock) on a.xh = e.yyxh  \r\n where a.lrrq between '" + time.ToString("yyyyMMdd") + "' and '" + DateTime.Now.ToString("yyyyMMdd") + "' +'24' and a.patid = '" + SqlText(patient.Rows[0][0].ToString()) + "'       order by a.lrrq desc  end  else  begin  ";
                    // Completes the else branch with the second insert and closes it. Both
                    // branches fill the same columns, so the final select * returns the same shape
                    // either way.
                    string bookingSql = bookingSqlHead + " insert into #yyjlxx(yyxh,ksdm,ksmc,ysdm,ysmc,ghrq,yyrq,yyhx,ghf,ysje,zje,paytype,jlzt,zfzt,zfjlzt,bz,zjxh)  \r\n select a.xh,a.ksdm,ks.name,a.ysdm,ys.name,a.yyrq,a.lrrq,a.yyxh,c.xmdj+d.xmdj,c.xmdj+d.xmdj,c.xmdj+d.xmdj,ISNULL(e.paytype,0),a.jlzt,ISNULL(e.zfzt,0),isnull(e.jlzt,-1),a.memo,a.zjxh  \r\n from GH_SH_GHYYK a(nolock) left join GH_YY_PBZBMX b(nolock) on a.zjxh = b.pbmxid  \r\n          left join YY_KSBMK ks(nolock) on a.ksdm = ks.id  \r\n          left join YY_ZGBMK ys(nolock) on a.ysdm = ys.id  \r\n          left join YY_SFXXMK c(nolock) on b.ghfdm = c.id  \r\n          left join YY_SFXXMK d(nolock) on b.zlfdm = d.id  \r\n          left join YY_PAYDETAILK e(nolock) on a.xh = e.yyxh  \r\n where a.lrrq between '" + time.ToString("yyyyMMdd") + "' and '" + DateTime.Now.ToString("yyyyMMdd") + "' +'24' and a.patid = '" + SqlText(patient.Rows[0][0].ToString()) + "'   order by a.lrrq desc   end   select * from #yyjlxx   return  ";
                    DataTable bookings = DbHelperSQL.QueryHIS(bookingSql, this.wid, "HIS").Tables[0];
                    if (bookings.Rows.Count > 0)
                    {
                        for (int i = 0; i < bookings.Rows.Count; i++)
                        {
                            // Only jlzt "0" counts as valid ("有效"). Any other value, including an
                            // empty one, shows as "失效" in grey with a link that goes nowhere.
                            if (bookings.Rows[i]["jlzt"].ToString() == "0")
                            {
                                // These query keys are the ones YYJLSELDetail reads: pbmxid comes
                                // from zjxh, yscode from ysdm, ghhx from yyhx, and xh from yyxh.
                                this.InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"YYJLSELDetail.aspx?id=" + table.Rows[0]["id"].ToString() + "&openid=" + opid + "&wid=" + this.wid + "&pbmxid=" + bookings.Rows[i]["zjxh"].ToString() + "&yscode=" + bookings.Rows[i]["ysdm"].ToString() + "&ghhx=" + bookings.Rows[i]["yyhx"].ToString() + "&ksdm=" + bookings.Rows[i]["ksdm"].ToString() + "&xh=" + bookings.Rows[i]["yyxh"].ToString() + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + bookings.Rows[i]["ksmc"].ToString() + "|" + bookings.Rows[i]["ysmc"].ToString() + "]</font>" + bookings.Rows[i]["ghrq"].ToString() + "</h4></div><div class=\"ui-list-action\">有效</div></li>";
                            }
                            else
                            {
                                this.InfoList += " <li class=\"ui-border-t ui-list-item-link\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#CDC9C9\">[" + bookings.Rows[i]["ksmc"].ToString() + "|" + bookings.Rows[i]["ysmc"].ToString() + "]" + bookings.Rows[i]["ghrq"].ToString() + "</font></h4></div><div class=\"ui-list-action\"><font color=\"#CDC9C9\">失效</font></div></li>";
                            }
                        }
                    }
                    else
                    {
                        // This placeholder appears only when a patient was found but had no
                        // bookings.
                        this.InfoList = this.InfoList + "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[没有预约记录]</font></li>";
                    }
                }
            }
        }

        protected bool GetUser(string opid)
        {
            return this.bllYYMain.Exists(opid);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // All loading happens on the first request only; a postback renders empty fields.
            if (!this.IsPostBack)
            {
                base.OnlyWeiXinLook();
                this.wid = MyCommFun.RequestInt("wid");
                this.openid = MyCommFun.QueryString("openid");
                this.id = MyCommFun.QueryString("id");
                // The model matters only when the query has no openid; a null model leads to the
                // parameter-error alert.
                SelraDex.Model.wx_userweixin model = this.bll.GetModel(this.wid);
                if ((this.openid == "") || (this.openid == null))
                {
                    this.openid = model == null ? "" : MyCommFun.GetOpenId(model.AppId, model.AppSecret);
                }
                if (this.openid == "")
                {
                    base.Response.Write("<script>alert('参数错误');</script>");
                    base.Response.End();
                }
                else
                {
                    // Both checks must pass before the list is built; the menu is built either
                    // way.
                    if (this.GetAllUser(this.openid) && this.GetUser(this.openid))
                    {
                        this.GetAllCard(this.openid);
                    }
                    // Escapes the openid inline, the same way UrlPart does on the detail page.
                    this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + Uri.EscapeDataString(this.openid ?? "").Replace("'", "%27") + "&wid=" + this.wid + "'\">免费咨询</span></li>";
                    this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + this.wid + "\">立即通话</a></li>";
                    this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + this.wid + "&openid=" + Uri.EscapeDataString(this.openid ?? "").Replace("'", "%27") + "\">手机预约</a></li>";
                    this.BottomMenu = this.BottomMenu + "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
            }
        }
    }
}

/*
 * Renders a signed-in user's appointment history as HTML list items, with each entry marked valid
 * or expired. Page_Load resolves the user's openid from the query string or, failing that, from
 * the account loaded by wid. It then checks for a YY_UserMain row with isguanzhu='1' and for the
 * user via the business layer. Only when both succeed does GetAllCard look up one member-card row
 * and list that card's appointments into InfoList. BottomMenu, a fixed set of navigation links, is
 * built whenever an openid was found.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Web.weixin;

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class DLYYJLSELLIST : WeiXinPage
    {
        /// <summary>
        /// Query-string openid, replaced by MyCommFun.GetOpenId when absent; it is URL-encoded into
        /// every link this page builds.
        /// </summary>
        public string openid = "";
        /// <summary>
        /// Member-detail row id from the query string; GetAllCard filters YY_UserDetail by this
        /// field, not by its own parameter.
        /// </summary>
        public string id = "";
        public int wid = 0;
        /// <summary>
        /// Accumulated list-item HTML; stays empty when the user checks fail or no detail row
        /// matches.
        /// </summary>
        public string InfoList = "";
        /// <summary>
        /// Footer navigation HTML, rebuilt by appending on each first request.
        /// </summary>
        public string BottomMenu = "";

        wx_userweixin bll = new wx_userweixin();
        YY_UserMain bllYYMain = new YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Everything happens only on the first GET; on a postback no field is filled, so
            // InfoList and BottomMenu stay empty.
            if (!IsPostBack)
            {
                OnlyWeiXinLook();//在这句话的下面可以写该窗口需要的判断
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");
                id = MyCommFun.QueryString("id");
                SelraDex.Model.wx_userweixin mo = bll.GetModel(wid);

                // If the account for wid is not found, openid stays empty and the page stops below
                // instead of calling GetOpenId.
                if (openid == "" || openid == null) openid = mo == null ? "" : MyCommFun.GetOpenId(mo.AppId,mo.AppSecret);
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    // Response.End ends the request here, so no list or menu is built for a
                    // missing openid.
                    Response.End();
                }
                else
                {
                    // Both checks must pass before the list is built; either failing leaves
                    // InfoList empty but still yields the footer.
                    if (GetAllUser(openid))
                    {
                        if (GetUser(openid))
                        {
                            GetAllCard(openid);
                        }
                    }

                    // The menu is appended after the list logic and does not depend on whether any
                    // user or appointment was found.
                    BottomMenu = BottomMenu+"<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                    BottomMenu = BottomMenu + "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    BottomMenu = BottomMenu + "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so values can sit inside quoted SQL literals, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string.
        /// </summary>
        protected static string SafeSql(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Delegates the existence test for this openid to the YY_UserMain business object.
        /// </summary>
        protected bool GetUser(string opid)
        {
            return bllYYMain.Exists(opid);
        }

        /// <summary>
        /// True when at least one YY_UserMain row has this openid and isguanzhu='1'; the columns
        /// selected are not read, only the row count.
        /// </summary>
        protected bool GetAllUser(string opid)
        {
            string strDep = "SELECT     id, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu\r\nFROM         YY_UserMain where isguanzhu='1'  and openid='" + SafeSql(opid) + "'";
            DataTable dtInfo = DbHelperSQL.Query(strDep).Tables[0];
            if (dtInfo.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected void GetAllCard(string opid)
        {
            // Finds the detail row with the requested id that belongs to a main user owning this
            // openid; the openid goes in as a parameter, the id as an escaped literal.
            string strDep = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel\r\nFROM    YY_UserDetail WHERE id='"+SafeSql(id)+"' AND mainid IN (SELECT id FROM YY_UserMain WHERE openid=@openid)";
            DataTable dtInfo = DbHelperSQL.Query(strDep, new SqlParameter("@openid", opid ?? "")).Tables[0];
            if (dtInfo.Rows.Count > 0)
            {
                // Loads every appointment record for the first matched card number, joined to its
                // schedule row, with department, doctor, title, fee, shift name and remaining
                // count (hys minus remark, an empty remark counting as 0) filled in by subqueries.
                string str = "select a.id,a.yyxxid,a.cardno,a.cardname,a.lxdh,a.yyshijian,a.openid,a.yystatus,a.yyxh,a.remark,a.confirmshijian,a.confirmperson ,\r\nb.id, b.ksid, (select ksmc from YY_KSGL where id=b.ksid) as ksmc, b.riqi, b.ysid,(select zjname from YY_Person WHERE id=b.ysid) as zjname,( select case zhicheng when '1' then '主任医师'  when '2' then '副主任医生'  when '3' then '普通医生' else '未知' end as 'zhicheng' from YY_Person where id=b.ysid) as 'zhicheng', ( select remark from YY_Person where id=b.ysid) as 'feiyong',b.shijian, b.bcmc,(select BANCINAME from YY_BANCI where BANCIID=b.bcmc) as banciname, b.hys,case b.remark when '' then '0' else b.remark end as 'remark',CAST(b.hys as int)-CAST(b.remark as int) as 'syhys', b.add_time, b.add_id\r\n\r\n from YY_YYJLB as a,YY_YYXXB as b where a.yyxxid=b.id and a.cardno='" + SafeSql(dtInfo.Rows[0]["cardno"].ToString().Trim()) + "'";
                DataTable dt = DbHelperSQL.Query(str).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // shijian is compared as text to today's date in yyyy-MM-dd form, so only
                        // an exact string match takes the same-day branch.
                        if (dt.Rows[i]["shijian"].ToString() == DateTime.Now.ToString("yyyy-MM-dd"))
                        {
                            // Shift names containing 午 use a fixed 11:00 cutoff on the appointment
                            // day instead of an end time parsed from the name.
                            if (dt.Rows[i]["banciname"].ToString().Contains("午"))
                            {
                                DateTime dt1 = Convert.ToDateTime(dt.Rows[i]["shijian"].ToString() + " 11:00:00");
                                DateTime dt2 = System.DateTime.Now;
                                if (System.DateTime.Compare(dt1, dt2) < 0)
                                {
                                    // After 11:00 a morning shift (上午) is shown as expired
                                    // whatever its status; any other 午 shift still depends on
                                    // yystatus.
                                    if (dt.Rows[i]["banciname"].ToString().Contains("上午"))
                                    {
                                        InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#CDC9C9\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]" + dt.Rows[i]["shijian"].ToString() + "</font></h4></div><div class=\"ui-list-action\"><font color=\"#CDC9C9\">失效</font></div></li>";
                                    }
                                    else
                                    {
                                        // A nonzero yystatus always yields a grey 失效 entry with no
                                        // link; only status "0" gets the clickable 有效 entry.
                                        if (dt.Rows[i]["yystatus"].ToString() != "0")
                                        {
                                            InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#CDC9C9\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]" + dt.Rows[i]["shijian"].ToString() + "</font></h4></div><div class=\"ui-list-action\"><font color=\"#CDC9C9\">失效</font></div></li>";
                                        }
                                        else
                                        {
                                            // The valid entry links to the detail page with the
                                            // member-detail id, openid, wid, and the schedule id,
                                            // doctor id, sequence number and department id of this
                                            // appointment.
                                            InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"DLYYJLSELDetail.aspx?id=" + dtInfo.Rows[0]["id"].ToString() + "&openid=" + HttpUtility.UrlEncode(opid) + "&wid=" + wid + "&pbmxid=" + dt.Rows[i]["yyxxid"].ToString() + "&yscode=" + dt.Rows[i]["ysid"].ToString() + "&ghhx=" + dt.Rows[i]["yyxh"].ToString() + "&ksdm=" + dt.Rows[i]["ksid"].ToString() + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]</font>" + dt.Rows[i]["shijian"].ToString() + "</h4></div><div class=\"ui-list-action\">有效</div></li>";
                                        }
                                    }
                                }
                                else
                                {
                                    if (dt.Rows[i]["yystatus"].ToString() != "0")
                                    {
                                        InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#CDC9C9\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]" + dt.Rows[i]["shijian"].ToString() + "</font></h4></div><div class=\"ui-list-action\"><font color=\"#CDC9C9\">失效</font></div></li>";
                                    }
                                    else
                                    {
                                        InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"DLYYJLSELDetail.aspx?id=" + dtInfo.Rows[0]["id"].ToString() + "&openid=" + HttpUtility.UrlEncode(opid) + "&wid=" + wid + "&pbmxid=" + dt.Rows[i]["yyxxid"].ToString() + "&yscode=" + dt.Rows[i]["ysid"].ToString() + "&ghhx=" + dt.Rows[i]["yyxh"].ToString() + "&ksdm=" + dt.Rows[i]["ksid"].ToString() + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]</font>" + dt.Rows[i]["shijian"].ToString() + "</h4></div><div class=\"ui-list-action\">有效</div></li>";
                                    }
                                }
                            }
                            else
                            {
                                // Other shifts are read as a start-end range and the text after
                                // the first '-' is taken as the end time, e.g. "08:00-12:00" gives
                                // "12:00" and a cutoff of shijian plus " 12:00:00"; a name with no
                                // '-' yields the whole name.
                                string shiftEnd = dt.Rows[i]["banciname"].ToString().Substring(dt.Rows[i]["banciname"].ToString().IndexOf("-") + 1);
                                DateTime shiftEndTime = Convert.ToDateTime(dt.Rows[i]["shijian"].ToString() + " " + shiftEnd + ":00");
                                DateTime now = System.DateTime.Now;
                                if (System.DateTime.Compare(shiftEndTime, now) < 0)
                                {
                                    InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#CDC9C9\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]" + dt.Rows[i]["shijian"].ToString() + "</font></h4></div><div class=\"ui-list-action\"><font color=\"#CDC9C9\">失效</font></div></li>";
                                }
                                else
                                {
                                    if (dt.Rows[i]["yystatus"].ToString() != "0")
                                    {
                                        InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#CDC9C9\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]" + dt.Rows[i]["shijian"].ToString() + "</font></h4></div><div class=\"ui-list-action\"><font color=\"#CDC9C9\">失效</font></div></li>";
                                    }
                                    else
                                    {
                                        InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"DLYYJLSELDetail.aspx?id=" + dtInfo.Rows[0]["id"].ToString() + "&openid=" + HttpUtility.UrlEncode(opid) + "&wid=" + wid + "&pbmxid=" + dt.Rows[i]["yyxxid"].ToString() + "&yscode=" + dt.Rows[i]["ysid"].ToString() + "&ghhx=" + dt.Rows[i]["yyxh"].ToString() + "&ksdm=" + dt.Rows[i]["ksid"].ToString() + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]</font>" + dt.Rows[i]["shijian"].ToString() + "</h4></div><div class=\"ui-list-action\">有效</div></li>";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For any other day, shijian parsed alone means midnight, so every
                            // earlier date is expired and every later date falls to the status
                            // check.
                            if (Convert.ToDateTime(dt.Rows[i]["shijian"].ToString())<System.DateTime.Now)
                            {
                                InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#CDC9C9\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]" + dt.Rows[i]["shijian"].ToString() + "</font></h4></div><div class=\"ui-list-action\"><font color=\"#CDC9C9\">失效</font></div></li>";
                            }
                            else
                            {
                                if (dt.Rows[i]["yystatus"].ToString() != "0")
                                {
                                    InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"#\"><div class=\"ui-list-info\"><h4><font color=\"#CDC9C9\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]" + dt.Rows[i]["shijian"].ToString() + "</font></h4></div><div class=\"ui-list-action\"><font color=\"#CDC9C9\">失效</font></div></li>";
                                }
                                else
                                {
                                    InfoList = InfoList + " <li class=\"ui-border-t ui-list-item-link\" data-href=\"DLYYJLSELDetail.aspx?id=" + dtInfo.Rows[0]["id"].ToString() + "&openid=" + HttpUtility.UrlEncode(opid) + "&wid=" + wid + "&pbmxid=" + dt.Rows[i]["yyxxid"].ToString() + "&yscode=" + dt.Rows[i]["ysid"].ToString() + "&ghhx=" + dt.Rows[i]["yyxh"].ToString() + "&ksdm=" + dt.Rows[i]["ksid"].ToString() + "\"><div class=\"ui-list-info\"><h4><font color=\"#63B8FF\">[" + dt.Rows[i]["ksmc"].ToString() + "|" + dt.Rows[i]["zjname"].ToString() + "]</font>" + dt.Rows[i]["shijian"].ToString() + "</h4></div><div class=\"ui-list-action\">有效</div></li>";
                                }
                            }
                        }

                    }
                }
                else
                {
                    // A matched card with no appointment records shows one placeholder item
                    // instead of an empty list.
                    InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[没有预约记录]</font></li>";
                }
            }
        }
    }
}

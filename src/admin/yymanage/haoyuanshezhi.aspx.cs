/*
 * An admin page that lists one table of schedule data and lets an administrator turn a weekly
 * template of shifts into dated booking records. Page_Load checks view permission and binds the
 * repeater on the first request only. Each button handler checks add permission, reads the
 * template rows for weekdays 1 to 7 from dbo.YY_YSPBB, and stamps them with concrete dates.
 * btnSave uses the coming week and btnAll uses the week after it. Each record goes through DoAdd,
 * which skips duplicates, inserts, logs, and reports success so the handler can show a success and
 * failure count.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraDex.DBUtility;

using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using YY_YYXXB = SelraDex.Model.YY_YYXXB;

namespace SelraDex.Web.admin.yymanage
{
    public partial class haoyuanshezhi : SelraDex.Web.UI.ManagePage
    {
        /// <summary>
        /// Read from the "id" query value on every request, postbacks included; GetQueryInt
        /// supplies the value when the parameter is absent.
        /// </summary>
        protected int id = 0;
        protected int totalCount;
        protected int page;
        protected int pageSize;
        /// <summary>
        /// Read from the "keshiid" query value, not from a field of the same name.
        /// </summary>
        protected int keshi_id = 0;
        protected string keywords = string.Empty;
        /// <summary>
        /// Filled by GetAdminInfo inside each button handler before any record is built, because
        /// its user_name is copied into add_id. It is not set during Page_Load.
        /// </summary>
        protected SelraDex.Model.manager admin_info = null;//管理员信息
        /// <summary>
        /// Query values are read before the postback test, so they are refreshed on every request.
        /// The permission check and list binding run only on the first GET.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            id = MXRequest.GetQueryInt("id");
            keshi_id= MXRequest.GetQueryInt("keshiid");
            keywords = MXRequest.GetQueryString("keywords");
            // On postbacks, such as the two generate buttons, the list is not queried again.
            // Generating records therefore does not refresh the repeater in the same response.
            if (!Page.IsPostBack)
            {
                // View permission is checked before RptBind, so a user without it never reaches
                // the query.
                ChkAdminLevel("weixin_haoyuanshezhi", MXEnums.ActionEnum.View.ToString()); //检查权限
                RptBind();
            }
        }

        /// <summary>
        /// Binds rptList1 to the first table returned by the YY_KSPBB business layer. The
        /// GetWeiXinCode result is not used by the binding.
        /// </summary>
        private void RptBind()
        {
            
            SelraDex.Model.wx_userweixin info =GetWeiXinCode();
			SelraDex.BLL.YY_KSPBB  bll=new SelraDex.BLL.YY_KSPBB ();
            // Only Tables[0] is used. Any further tables in the returned DataSet are ignored.
            DataTable dt = bll.GetkspbbList().Tables[0];
            rptList1.DataSource = dt;
            rptList1.DataBind();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            
        }
        //每周排班批量生成预约单
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Generating records needs Add permission, which is separate from the View permission
            // checked in Page_Load. It is checked before any query or insert.
            ChkAdminLevel("weixin_haoyuanshezhi", MXEnums.ActionEnum.Add.ToString()); //检查权限
            // Suc_num counts inserts that succeeded. Err_num counts every record DoAdd rejected,
            // which includes duplicates, failed inserts and exceptions.
            int Suc_num = 0;//影响行数
            int Err_num = 0;
            SelraDex.Model.wx_userweixin info = GetWeiXinCode();
            admin_info = GetAdminInfo();

            // Captured once, so all seven target dates come from the same instant and stay one
            // consecutive week even if the handler runs past midnight.
            DateTime time = DateTime.Now;
            //周一
            string shijian = time.AddDays(8 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // The template uses riqi 1 to 7 for Monday to Sunday. DayOfWeek.ToString("d") gives 0
            // for Sunday through 6 for Saturday. The Monday date above is therefore today plus (8
            // minus that number). For example, on a Wednesday the number is 3, and 8 - 3 = 5 gives
            // the Monday five days ahead. On a Saturday, 8 - 6 = 2. On a Sunday, 8 - 0 = 8 gives
            // the Monday eight days ahead rather than the next day.
            string strsql_1 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='1'";
            DataTable dt_1 = DbHelperSQL.Query(strsql_1).Tables[0];
            // An empty result simply adds nothing for that weekday; no message is shown for it.
            if (dt_1.Rows.Count > 0)
            {
                for (int i = 0; i < dt_1.Rows.Count; i++)
                {
                    YY_YYXXB m_1 = new YY_YYXXB();
                    // Each numeric column goes through ToString and Convert.ToInt32. A NULL
                    // becomes an empty string and throws a FormatException here, outside DoAdd's
                    // try block. That ends the whole handler, and any records already inserted for
                    // earlier weekdays stay in the table.
                    m_1.ksid = Convert.ToInt32(dt_1.Rows[i]["ksid"].ToString());
                    // Set from the constant that matches the WHERE clause, not read from the row,
                    // so each record carries the weekday it was queried for.
                    m_1.riqi = 1;
                    m_1.ysid = Convert.ToInt32(dt_1.Rows[i]["ysid"].ToString());
                    // Every template row for this weekday gets the same date string, in yyyy-MM-dd
                    // form.
                    m_1.shijian = shijian;
                    m_1.bcmc = dt_1.Rows[i]["bcmc"].ToString();
                    m_1.hys = Convert.ToInt32(dt_1.Rows[i]["hys"].ToString());
                    m_1.remark = dt_1.Rows[i]["remark"].ToString();
                    // Taken per record, unlike the target dates, so records from one click can
                    // carry slightly different timestamps.
                    m_1.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_1.add_id = admin_info.user_name;
                    // DoAdd returns false both for a record that already exists and for a failure.
                    // Running the handler twice for the same week adds every record to Err_num the
                    // second time, as far as Exists treats them as duplicates.
                    if (DoAdd(m_1))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }                
                }
            }

            //周二
            string shijian_2 = time.AddDays(9 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Tuesday records use riqi 2 and today plus (9 minus the weekday number). This is
            // always the day after the Monday computed above.
            string strsql_2 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='2'";
            DataTable dt_2 = DbHelperSQL.Query(strsql_2).Tables[0];
            if (dt_2.Rows.Count > 0)
            {
                for (int i = 0; i < dt_2.Rows.Count; i++)
                {
                    YY_YYXXB m_2 = new YY_YYXXB();
                    m_2.ksid = Convert.ToInt32(dt_2.Rows[i]["ksid"].ToString());
                    m_2.riqi = 2;
                    m_2.ysid = Convert.ToInt32(dt_2.Rows[i]["ysid"].ToString());
                    m_2.shijian = shijian_2;
                    m_2.bcmc = dt_2.Rows[i]["bcmc"].ToString();
                    m_2.hys = Convert.ToInt32(dt_2.Rows[i]["hys"].ToString());
                    m_2.remark = dt_2.Rows[i]["remark"].ToString();
                    m_2.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_2.add_id = admin_info.user_name;
                    if (DoAdd(m_2))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }


            //周三
            string shijian_3 = time.AddDays(10 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Wednesday records use riqi 3 and an offset of 10 minus the weekday number.
            string strsql_3 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='3'";
            DataTable dt_3 = DbHelperSQL.Query(strsql_3).Tables[0];
            if (dt_3.Rows.Count > 0)
            {
                for (int i = 0; i < dt_3.Rows.Count; i++)
                {
                    YY_YYXXB m_3 = new YY_YYXXB();
                    m_3.ksid = Convert.ToInt32(dt_3.Rows[i]["ksid"].ToString());
                    m_3.riqi = 3;
                    m_3.ysid = Convert.ToInt32(dt_3.Rows[i]["ysid"].ToString());
                    m_3.shijian = shijian_3;
                    m_3.bcmc = dt_3.Rows[i]["bcmc"].ToString();
                    m_3.hys = Convert.ToInt32(dt_3.Rows[i]["hys"].ToString());
                    m_3.remark = dt_3.Rows[i]["remark"].ToString();
                    m_3.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_3.add_id = admin_info.user_name;
                    if (DoAdd(m_3))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            //周四
            string shijian_4 = time.AddDays(11 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Thursday records use riqi 4 and an offset of 11 minus the weekday number.
            string strsql_4 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='4'";
            DataTable dt_4 = DbHelperSQL.Query(strsql_4).Tables[0];
            if (dt_4.Rows.Count > 0)
            {
                for (int i = 0; i < dt_4.Rows.Count; i++)
                {
                    YY_YYXXB m_4 = new YY_YYXXB();
                    m_4.ksid = Convert.ToInt32(dt_4.Rows[i]["ksid"].ToString());
                    m_4.riqi = 4;
                    m_4.ysid = Convert.ToInt32(dt_4.Rows[i]["ysid"].ToString());
                    m_4.shijian = shijian_4;
                    m_4.bcmc = dt_4.Rows[i]["bcmc"].ToString();
                    m_4.hys = Convert.ToInt32(dt_4.Rows[i]["hys"].ToString());
                    m_4.remark = dt_4.Rows[i]["remark"].ToString();
                    m_4.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_4.add_id = admin_info.user_name;
                    if (DoAdd(m_4))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            //周五
            string shijian_5 = time.AddDays(12 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Friday records use riqi 5 and an offset of 12 minus the weekday number.
            string strsql_5 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='5'";
            DataTable dt_5 = DbHelperSQL.Query(strsql_5).Tables[0];
            if (dt_5.Rows.Count > 0)
            {
                for (int i = 0; i < dt_5.Rows.Count; i++)
                {
                    YY_YYXXB m_5 = new YY_YYXXB();
                    m_5.ksid = Convert.ToInt32(dt_5.Rows[i]["ksid"].ToString());
                    m_5.riqi = 5;
                    m_5.ysid = Convert.ToInt32(dt_5.Rows[i]["ysid"].ToString());
                    m_5.shijian = shijian_5;
                    m_5.bcmc = dt_5.Rows[i]["bcmc"].ToString();
                    m_5.hys = Convert.ToInt32(dt_5.Rows[i]["hys"].ToString());
                    m_5.remark = dt_5.Rows[i]["remark"].ToString();
                    m_5.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_5.add_id = admin_info.user_name;
                    if (DoAdd(m_5))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            //周六
            string shijian_6 = time.AddDays(13 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Saturday records use riqi 6 and an offset of 13 minus the weekday number.
            string strsql_6 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='6'";
            DataTable dt_6 = DbHelperSQL.Query(strsql_6).Tables[0];
            if (dt_6.Rows.Count > 0)
            {
                for (int i = 0; i < dt_6.Rows.Count; i++)
                {
                    YY_YYXXB m_6 = new YY_YYXXB();
                    m_6.ksid = Convert.ToInt32(dt_6.Rows[i]["ksid"].ToString());
                    m_6.riqi = 6;
                    m_6.ysid = Convert.ToInt32(dt_6.Rows[i]["ysid"].ToString());
                    m_6.shijian = shijian_6;
                    m_6.bcmc = dt_6.Rows[i]["bcmc"].ToString();
                    m_6.hys = Convert.ToInt32(dt_6.Rows[i]["hys"].ToString());
                    m_6.remark = dt_6.Rows[i]["remark"].ToString();
                    m_6.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_6.add_id = admin_info.user_name;
                    if (DoAdd(m_6))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            //周日
            string shijian_7 = time.AddDays(14 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Sunday is riqi 7 here, unlike .NET's DayOfWeek, where Sunday is 0. An offset of 14
            // minus the weekday number places it the day after Saturday, closing the same week.
            // For example, on a Wednesday this is 11 days ahead.
            string strsql_7 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='7'";
            DataTable dt_7 = DbHelperSQL.Query(strsql_7).Tables[0];
            if (dt_7.Rows.Count > 0)
            {
                for (int i = 0; i < dt_7.Rows.Count; i++)
                {
                    YY_YYXXB m_7 = new YY_YYXXB();
                    m_7.ksid = Convert.ToInt32(dt_7.Rows[i]["ksid"].ToString());
                    m_7.riqi = 7;
                    m_7.ysid = Convert.ToInt32(dt_7.Rows[i]["ysid"].ToString());
                    m_7.shijian = shijian_7;
                    m_7.bcmc = dt_7.Rows[i]["bcmc"].ToString();
                    m_7.hys = Convert.ToInt32(dt_7.Rows[i]["hys"].ToString());
                    m_7.remark = dt_7.Rows[i]["remark"].ToString();
                    m_7.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_7.add_id = admin_info.user_name;
                    if (DoAdd(m_7))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            // One summary message covers all seven weekdays. The third argument is "Success" even
            // when Err_num is above zero.
            JscriptMsg("生成下预约信息表完成,成功" + Suc_num + "条失败" + Err_num + "条", "", "Success");
        }

        //生成近期日期排班批量生成预约单
        protected void btnAll_Click(object sender, EventArgs e)
        {
            // Same Add permission check as btnSave, made before any work starts.
            ChkAdminLevel("weixin_haoyuanshezhi", MXEnums.ActionEnum.Add.ToString()); //检查权限
            int Suc_num = 0;//影响行数
            int Err_num = 0;
            SelraDex.Model.wx_userweixin info = GetWeiXinCode();
            admin_info = GetAdminInfo();

            // A single instant again anchors all seven dates. The offsets below are each btnSave's
            // offset plus 7, so they target the week after the one btnSave fills.
            DateTime time = DateTime.Now;
            //周一
            string shijian = time.AddDays(15 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Monday of the following week is today plus (15 minus the weekday number). On a
            // Wednesday, 15 - 3 = 12 days ahead, exactly seven days after btnSave's Monday. On a
            // Sunday, 15 - 0 = 15.
            string strsql_1 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='1'";
            DataTable dt_1 = DbHelperSQL.Query(strsql_1).Tables[0];
            if (dt_1.Rows.Count > 0)
            {
                for (int i = 0; i < dt_1.Rows.Count; i++)
                {
                    YY_YYXXB m_1 = new YY_YYXXB();
                    // Same conversion rules as in btnSave: a NULL or non-numeric value throws
                    // here, outside DoAdd's protection, and stops the loop for all later weekdays.
                    m_1.ksid = Convert.ToInt32(dt_1.Rows[i]["ksid"].ToString());
                    m_1.riqi = 1;
                    m_1.ysid = Convert.ToInt32(dt_1.Rows[i]["ysid"].ToString());
                    m_1.shijian = shijian;
                    m_1.bcmc = dt_1.Rows[i]["bcmc"].ToString();
                    m_1.hys = Convert.ToInt32(dt_1.Rows[i]["hys"].ToString());
                    m_1.remark = dt_1.Rows[i]["remark"].ToString();
                    m_1.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_1.add_id = admin_info.user_name;
                    // Because btnSave and btnAll target different weeks, running both once
                    // produces two distinct weeks of records rather than duplicates.
                    if (DoAdd(m_1))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            //周二
            string shijian_2 = time.AddDays(16 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Tuesday records use riqi 2 and an offset of 16 minus the weekday number.
            string strsql_2 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='2'";
            DataTable dt_2 = DbHelperSQL.Query(strsql_2).Tables[0];
            if (dt_2.Rows.Count > 0)
            {
                for (int i = 0; i < dt_2.Rows.Count; i++)
                {
                    YY_YYXXB m_2 = new YY_YYXXB();
                    m_2.ksid = Convert.ToInt32(dt_2.Rows[i]["ksid"].ToString());
                    m_2.riqi = 2;
                    m_2.ysid = Convert.ToInt32(dt_2.Rows[i]["ysid"].ToString());
                    m_2.shijian = shijian_2;
                    m_2.bcmc = dt_2.Rows[i]["bcmc"].ToString();
                    m_2.hys = Convert.ToInt32(dt_2.Rows[i]["hys"].ToString());
                    m_2.remark = dt_2.Rows[i]["remark"].ToString();
                    m_2.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_2.add_id = admin_info.user_name;
                    if (DoAdd(m_2))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }


            //周三
            string shijian_3 = time.AddDays(17 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Wednesday records use riqi 3 and an offset of 17 minus the weekday number.
            string strsql_3 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='3'";
            DataTable dt_3 = DbHelperSQL.Query(strsql_3).Tables[0];
            if (dt_3.Rows.Count > 0)
            {
                for (int i = 0; i < dt_3.Rows.Count; i++)
                {
                    YY_YYXXB m_3 = new YY_YYXXB();
                    m_3.ksid = Convert.ToInt32(dt_3.Rows[i]["ksid"].ToString());
                    m_3.riqi = 3;
                    m_3.ysid = Convert.ToInt32(dt_3.Rows[i]["ysid"].ToString());
                    m_3.shijian = shijian_3;
                    m_3.bcmc = dt_3.Rows[i]["bcmc"].ToString();
                    m_3.hys = Convert.ToInt32(dt_3.Rows[i]["hys"].ToString());
                    m_3.remark = dt_3.Rows[i]["remark"].ToString();
                    m_3.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_3.add_id = admin_info.user_name;
                    if (DoAdd(m_3))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            //周四
            string shijian_4 = time.AddDays(18 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Thursday records use riqi 4 and an offset of 18 minus the weekday number.
            string strsql_4 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='4'";
            DataTable dt_4 = DbHelperSQL.Query(strsql_4).Tables[0];
            if (dt_4.Rows.Count > 0)
            {
                for (int i = 0; i < dt_4.Rows.Count; i++)
                {
                    YY_YYXXB m_4 = new YY_YYXXB();
                    m_4.ksid = Convert.ToInt32(dt_4.Rows[i]["ksid"].ToString());
                    m_4.riqi = 4;
                    m_4.ysid = Convert.ToInt32(dt_4.Rows[i]["ysid"].ToString());
                    m_4.shijian = shijian_4;
                    m_4.bcmc = dt_4.Rows[i]["bcmc"].ToString();
                    m_4.hys = Convert.ToInt32(dt_4.Rows[i]["hys"].ToString());
                    m_4.remark = dt_4.Rows[i]["remark"].ToString();
                    m_4.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_4.add_id = admin_info.user_name;
                    if (DoAdd(m_4))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            //周五
            string shijian_5 = time.AddDays(19 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Friday records use riqi 5 and an offset of 19 minus the weekday number.
            string strsql_5 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='5'";
            DataTable dt_5 = DbHelperSQL.Query(strsql_5).Tables[0];
            if (dt_5.Rows.Count > 0)
            {
                for (int i = 0; i < dt_5.Rows.Count; i++)
                {
                    YY_YYXXB m_5 = new YY_YYXXB();
                    m_5.ksid = Convert.ToInt32(dt_5.Rows[i]["ksid"].ToString());
                    m_5.riqi = 5;
                    m_5.ysid = Convert.ToInt32(dt_5.Rows[i]["ysid"].ToString());
                    m_5.shijian = shijian_5;
                    m_5.bcmc = dt_5.Rows[i]["bcmc"].ToString();
                    m_5.hys = Convert.ToInt32(dt_5.Rows[i]["hys"].ToString());
                    m_5.remark = dt_5.Rows[i]["remark"].ToString();
                    m_5.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_5.add_id = admin_info.user_name;
                    if (DoAdd(m_5))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            //周六
            string shijian_6 = time.AddDays(20 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Saturday records use riqi 6 and an offset of 20 minus the weekday number.
            string strsql_6 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='6'";
            DataTable dt_6 = DbHelperSQL.Query(strsql_6).Tables[0];
            if (dt_6.Rows.Count > 0)
            {
                for (int i = 0; i < dt_6.Rows.Count; i++)
                {
                    YY_YYXXB m_6 = new YY_YYXXB();
                    m_6.ksid = Convert.ToInt32(dt_6.Rows[i]["ksid"].ToString());
                    m_6.riqi = 6;
                    m_6.ysid = Convert.ToInt32(dt_6.Rows[i]["ysid"].ToString());
                    m_6.shijian = shijian_6;
                    m_6.bcmc = dt_6.Rows[i]["bcmc"].ToString();
                    m_6.hys = Convert.ToInt32(dt_6.Rows[i]["hys"].ToString());
                    m_6.remark = dt_6.Rows[i]["remark"].ToString();
                    m_6.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_6.add_id = admin_info.user_name;
                    if (DoAdd(m_6))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            //周日
            string shijian_7 = time.AddDays(21 - Convert.ToInt32(time.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd");
            // Sunday records use riqi 7 and an offset of 21 minus the weekday number. For example,
            // on a Wednesday this is 18 days ahead, the last day of the week after next.
            string strsql_7 = "SELECT     id, ksid, riqi, ysid, bcmc, hys, remark, add_time, add_id FROM         dbo.YY_YSPBB WHERE riqi='7'";
            DataTable dt_7 = DbHelperSQL.Query(strsql_7).Tables[0];
            if (dt_7.Rows.Count > 0)
            {
                for (int i = 0; i < dt_7.Rows.Count; i++)
                {
                    YY_YYXXB m_7 = new YY_YYXXB();
                    m_7.ksid = Convert.ToInt32(dt_7.Rows[i]["ksid"].ToString());
                    m_7.riqi = 7;
                    m_7.ysid = Convert.ToInt32(dt_7.Rows[i]["ysid"].ToString());
                    m_7.shijian = shijian_7;
                    m_7.bcmc = dt_7.Rows[i]["bcmc"].ToString();
                    m_7.hys = Convert.ToInt32(dt_7.Rows[i]["hys"].ToString());
                    m_7.remark = dt_7.Rows[i]["remark"].ToString();
                    m_7.add_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_7.add_id = admin_info.user_name;
                    if (DoAdd(m_7))
                    {
                        Suc_num++;
                    }
                    else
                    {
                        Err_num++;
                    }
                }
            }

            // Same summary text as btnSave, so the message does not say which week was generated.
            JscriptMsg("生成下预约信息表完成,成功" + Suc_num + "条失败" + Err_num + "条", "", "Success");
        }

        //增加一条预约信息
        private bool DoAdd(SelraDex.Model.YY_YYXXB model)
        {
            // The try covers the existence check, the insert and the log write. An exception from
            // any of them turns into a plain false, and the caller counts it in Err_num without
            // detail.
            try
            {
                SelraDex.Model.wx_userweixin info = GetWeiXinCode();
                SelraDex.BLL.YY_YYXXB bll = new SelraDex.BLL.YY_YYXXB();
                // Duplicate detection is left to the business layer's Exists. A record it reports
                // as present is never inserted, and it is counted as a failure rather than
                // separately.
                if (bll.Exists(model))
                {
                    return false;
                }

				// Only a true result from Add leads to the log entry. A false result skips logging
				// and returns false.
				if (bll.Add(model))
                {
                    // The log entry records department, date, doctor and shift name, separated by
                    // "|", for each inserted record. One click can therefore write many log
                    // entries.
                    AddAdminLog(MXEnums.ActionEnum.Add.ToString(), " 批量生成预约信息:" + model.ksid + "|" + model.shijian + "|" + model.ysid + "|" + model.bcmc);//记录日志
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Swallowing the exception lets the caller's loop move on to the next template
                // row.
                return false;
            }
        }
    }
}

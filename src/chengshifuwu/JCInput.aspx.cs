/*
 * Checks a patient's identity before sending them to JCList.aspx, and only inside the WeChat
 * browser. On post, the query type picks the table: the 就诊卡 type looks up SF_BRXXK by cardno, and
 * any other type looks up ZY_BRXXK by blh, both through DbHelperSQL.QueryHIS. The contact value
 * must match the first row's ID number or phone. On a match the number is stored in session under
 * SessionCardNo and the user moves on; every failure redirects to WarningShow.aspx with a message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.DBUtility;
using SelraDex.Common;
using System.Security.Cryptography;
using SelraDex.Model;
using SelraDex.Templates;
using SelraDex.Web.UI;
using SelraDex.Web.weixin;
using SelraDex.BLL;

namespace SelraDex.Web.chengshifuwu
{
    public class JCInput : SelraDex.Web.weixin.WeiXinPage
    {
        protected HtmlForm form1;
        protected Button btnPost;

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //限制微信浏览器访问
            this.OnlyWeiXinLook();
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            // All three values are read from posted form fields by name rather than from server
            // controls.
            string cardno = Request.Form["txtCardno"];
            string keshiid = Request.Form["keshiid"];
            string TEL = Request.Form["txtTEL"];
            // A query type is required, and any value other than 就诊卡 is handled as an inpatient
            // number search.
            if (string.IsNullOrEmpty(keshiid))
            {
                string msg = "WarningShow.aspx?Msg=请选查询类型!";
                Response.Redirect(msg);
                return;
            }

            if (keshiid=="就诊卡")
            {
                if (!string.IsNullOrEmpty(cardno))
                {
                    // Single quotes in the card number are doubled before it is placed in the SQL
                    // literal.
                    string sql = "select * from SF_BRXXK where cardno='" + cardno.Replace("'", "''") + "'";
                    DataTable dt = DbHelperSQL.QueryHIS(sql, 3, "HIS").Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(TEL))
                        {
                            // The contact value is classed by length: more than 15 characters is
                            // compared with sfzh, the ID number column, and anything shorter with
                            // lxdh, the phone column. An 18-character ID number takes the first
                            // path and an 11-digit phone the second.
                            if (TEL.Length > 15)
                            {
                                // Only the first returned row is compared, using exact string
                                // equality.
                                if (dt.Rows[0]["sfzh"].ToString() == TEL)
                                {
                                    // The card number is stored in session before the redirect and
                                    // is also passed in the query string with cardtype 就诊卡.
                                    Session[SessionCardNo] = cardno;
                                    Response.Redirect("JCList.aspx?cardno=" + cardno + "&cardtype=就诊卡");
                                }
                                else
                                {
                                    string msg = "WarningShow.aspx?Msg=绑定的身份证号码不匹配!";
                                    Response.Redirect(msg);
                                }
                            }
                            else
                            {
                                if (dt.Rows[0]["lxdh"].ToString() == TEL)
                                {
                                    Session[SessionCardNo] = cardno;
                                    Response.Redirect("JCList.aspx?cardno=" + cardno + "&cardtype=就诊卡");
                                }
                                else
                                {
                                    string msg = "WarningShow.aspx?Msg=绑定的手机号码不匹配!";
                                    Response.Redirect(msg);
                                }
                            }
                        }
                        else
                        {
                            string msg = "WarningShow.aspx?Msg=手机号码或者身份证号码不能为空!";
                            Response.Redirect(msg);
                        }
                    }
                    else
                    {
                        string msg = "WarningShow.aspx?Msg=输入卡号有误,请重新输入!";
                        Response.Redirect(msg);
                    }
                }
                else
                {
                    string msg = "WarningShow.aspx?Msg=卡号不能为空!";
                    Response.Redirect(msg);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(cardno))
                {
                    // This branch mirrors the card branch but searches ZY_BRXXK by blh and sends
                    // cardtype 住院号.
                    string sql = "select * from ZY_BRXXK WHERE blh='" + cardno.Replace("'", "''") + "'";
                    DataTable dt = DbHelperSQL.QueryHIS(sql, 3, "HIS").Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(TEL))
                        {
                            if (TEL.Length > 15)
                            {
                                if (dt.Rows[0]["sfzh"].ToString() == TEL)
                                {
                                    Session[SessionCardNo] = cardno;
                                    Response.Redirect("JCList.aspx?cardno=" + cardno + "&cardtype=住院号");
                                }
                                else
                                {
                                    string msg = "WarningShow.aspx?Msg=绑定的身份证号码不匹配!";
                                    Response.Redirect(msg);
                                }
                            }
                            else
                            {
                                if (dt.Rows[0]["lxdh"].ToString() == TEL)
                                {
                                    Session[SessionCardNo] = cardno;
                                    Response.Redirect("JCList.aspx?cardno=" + cardno + "&cardtype=住院号");
                                }
                                else
                                {
                                    string msg = "WarningShow.aspx?Msg=绑定的手机号码不匹配!";
                                    Response.Redirect(msg);
                                }
                            }
                        }
                        else
                        {
                            string msg = "WarningShow.aspx?Msg=手机号码或者身份证号码不能为空!";
                            Response.Redirect(msg);
                        }
                    }
                    else
                    {
                        string msg = "WarningShow.aspx?Msg=住院号不存在!";
                        Response.Redirect(msg);
                    }
                }
                else
                {
                    string msg = "WarningShow.aspx?Msg=住院号不能为空!";
                    Response.Redirect(msg);
                }
            }
        }
    }
}

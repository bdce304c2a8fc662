/*
 * A patient verification page for WeChat users that looks up a card number or inpatient number in
 * the hospital database through DbHelperSQL.QueryHIS. It accepts the lookup only if the first
 * matching row's ID number or phone number equals what the user entered. On a match, the number is
 * stored in Session[SessionCardNo] and the user is redirected to JYList.aspx with the number and
 * lookup type in the query string. Every failure redirects to WarningShow.aspx with a message.
 * Page_Load only applies the WeChat-only restriction; all the logic runs in btnPost_OnClick.
 */
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Model;
using System;
using System.Security.Cryptography;
using System.Data;
using System.Data.SqlClient;

namespace SelraDex.Web.chengshifuwu
{
    public partial class JYInput : weixin.WeiXinPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The restriction is enforced by the base class on every request, including the
            // postback that runs btnPost_OnClick.
            OnlyWeiXinLook();
        }

        /// <summary>
        /// Values are read from the raw posted form by field name rather than through server
        /// controls; keshiid carries the chosen lookup type.
        /// </summary>
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string cardno = Request.Form["txtCardno"];
            string cardtype = Request.Form["keshiid"];
            string tel = Request.Form["txtTEL"];
            string warmurl;
            // Without a lookup type, neither table can be chosen, so the user is sent to the
            // warning page.
            if (string.IsNullOrEmpty(cardtype))
            {
                warmurl = "WarningShow.aspx?Msg=请选查询类型!";
                // Response.Redirect with a single argument ends the response, and the return after
                // it makes that exit explicit.
                Response.Redirect(warmurl);
                return;
            }

            // Only the exact text 就诊卡 selects the SF_BRXXK lookup by cardno; any other non-empty
            // type falls through to the ZY_BRXXK lookup by blh.
            if (cardtype == "就诊卡")
            {
                if (!string.IsNullOrEmpty(cardno))
                {
                    // Doubling single quotes keeps a quote in the input from ending the SQL string
                    // literal.
                    string sql = "select * from SF_BRXXK where cardno='" + cardno.Replace("'", "''") + "'";
                    DataTable dt = DbHelperSQL.QueryHIS(sql, 3,"HIS").Tables[0];
                    // When several rows match, only the first row is compared below.
                    if (dt.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(tel))
                        {
                            // The length of the entered value picks the column to compare. An
                            // 18-character value is longer than 15, so it is checked against sfzh;
                            // an 11-digit value is checked against lxdh. Both checks are exact,
                            // case-sensitive string equality with no trimming.
                            if (tel.Length > 15)
                            {
                                if (dt.Rows[0]["sfzh"].ToString() == tel)
                                {
                                    // The card number is stored in the session before redirecting;
                                    // the next page also receives cardno and cardtype in the query
                                    // string.
                                    Session[SessionCardNo] = cardno;
                                    Response.Redirect("JYList.aspx?cardno=" + cardno + "&cardtype=就诊卡");
                                    return;
                                }
                                else
                                {
                                    warmurl = "WarningShow.aspx?Msg=绑定的身份证号码不匹配!";
                                    Response.Redirect(warmurl);
                                    return;
                                }
                            }
                            else
                            {
                                if (dt.Rows[0]["lxdh"].ToString() == tel)
                                {
                                    Session[SessionCardNo] = cardno;
                                    Response.Redirect("JYList.aspx?cardno=" + cardno + "&cardtype=就诊卡");
                                    return;
                                }
                                else
                                {
                                    warmurl = "WarningShow.aspx?Msg=绑定的手机号码不匹配!";
                                    Response.Redirect(warmurl);
                                    return;
                                }
                            }

                        }
                        else
                        {
                            // Both phone and ID checks need the tel field, so an empty value stops
                            // here.
                            warmurl = "WarningShow.aspx?Msg=手机号码或者身份证号码不能为空!";
                            Response.Redirect(warmurl);
                            return;
                        }
                    }
                    else
                    {
                        // No row means the card number was not found.
                        warmurl = "WarningShow.aspx?Msg=输入卡号有误,请重新输入!";
                        Response.Redirect(warmurl);
                        return ;
                    }
                }
                else
                {
                    warmurl = "WarningShow.aspx?Msg=卡号不能为空!";
                    Response.Redirect(warmurl);
                    return;
                }
            }
            else
            {
                // This branch mirrors the card branch against the inpatient table, and on success
                // it sets cardtype to 住院号 in the redirect.
                if (!string.IsNullOrEmpty(cardno))
                {
                    string sql = "select * from ZY_BRXXK WHERE blh='" + cardno.Replace("'", "''") + "'";
                    DataTable dt = DbHelperSQL.QueryHIS(sql, 3,"HIS").Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(tel))
                        {
                            // This uses the same length rule as the card branch: more than 15
                            // characters compares against sfzh, otherwise against lxdh.
                            if (tel.Length > 15)
                            {
                                if (dt.Rows[0]["sfzh"].ToString() == tel)
                                {
                                    // The inpatient number is stored under the same session key as
                                    // a card number.
                                    Session[SessionCardNo] = cardno;
                                    Response.Redirect("JYList.aspx?cardno=" + cardno + "&cardtype=住院号");
                                    return;
                                }
                                else
                                {
                                    warmurl = "WarningShow.aspx?Msg=绑定的身份证号码不匹配!";
                                    Response.Redirect(warmurl);
                                    return;
                                }
                            }
                            else
                            {
                                if (dt.Rows[0]["lxdh"].ToString() == tel)
                                {
                                    Session[SessionCardNo] = cardno;
                                    Response.Redirect("JYList.aspx?cardno=" + cardno + "&cardtype=住院号");
                                    return;
                                }
                                else
                                {
                                    warmurl = "WarningShow.aspx?Msg=绑定的手机号码不匹配!";
                                    Response.Redirect(warmurl);
                                    return;
                                }
                            }

                        }
                        else
                        {
                            warmurl = "WarningShow.aspx?Msg=手机号码或者身份证号码不能为空!";
                            Response.Redirect(warmurl);
                            return;
                        }
                    }
                    else
                    {
                        // No row means the inpatient number was not found.
                        warmurl = "WarningShow.aspx?Msg=住院号不存在!";
                        Response.Redirect(warmurl);
                        return;
                    }
                }
                else
                {
                    // An empty number in this branch gets an inpatient-specific message.
                    warmurl = "WarningShow.aspx?Msg=住院号不能为空!";
                    Response.Redirect(warmurl);
                    return;
                }
            }
        }  
    }
}

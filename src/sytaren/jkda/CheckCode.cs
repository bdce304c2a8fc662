/*
 * Checks a submitted code against the newest text message sent to a phone number within the last
 * 60 seconds. It answers in plain text: "1" for a match, "2" for a mismatch, "0" when no such
 * message exists.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Data;

using System.Security.Cryptography;
using SelraDex.Common;

namespace SelraDex.Web.sytaren.jkda
{
    public class CheckCode : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {   
            context.Response.ContentType = "text/plain";
            string checkCode = context.Request.Params["CheckCode"].ToString().Trim();
            string phoNum = context.Request.Params["phoNum"].ToString().Trim();
      
            // Only rows whose fssj is less than 60 seconds before the database clock qualify.
            // Ordering by id descending puts the most recent message first.
            string strSql = "SELECT    id, lxdh, dxtype, dxcontent, createtime, fssj, fsbz FROM  T_DX_SSCONTENT where lxdh='" + phoNum.Replace("'", "''") + "' and  datediff(second,fssj,getdate())<60 order by id desc";
            DataTable dt = SelraDex.DBUtility.DbHelperSQL.QueryHIS(strSql, 68, "DX").Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the newest row is compared, so an earlier code sent within the same minute
                // does not match.
                if (dt.Rows[0]["dxcontent"].ToString() == checkCode)
                {
                    context.Response.Write("1");
                }
                else
                {
                    context.Response.Write("2");
                }
            }
            else
            {
                context.Response.Write("0");
            }
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }

}

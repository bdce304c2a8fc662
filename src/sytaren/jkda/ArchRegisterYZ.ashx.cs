/*
 * Creates a six-digit verification code and stores it with the caller's phone number as a row in
 * T_DX_SSCONTENT. When the insert affects a row, it replies with a fixed marker.
 */
using System;
using System.Web;
using System.Web.SessionState;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.jkda
{
    public class ArchRegisterYZ : IHttpHandler, IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // Next excludes its upper bound, so codes run from 100000 to 999999.
            string Code = new Random().Next(100000, 1000000).ToString();//生成验证码
            string phoNum = context.Request.Params["phoNum"].ToString().Trim();//获取手机号码
            string sql = "INSERT INTO T_DX_SSCONTENT (lxdh,dxtype,dxcontent,createtime,fssj,fsbz)     VALUES ('" + phoNum.Replace("'", "''") + "','1','" + Code.Replace("'", "''") + "','" + DateTime.Now.ToString() + "','','0' )";
            if (DbHelperSQL.ExecuteSqlDX(sql, 68) > 0)
            {
                context.Response.Write("123123");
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

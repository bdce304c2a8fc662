/*
 * Runs in the messaging client and binds the visitor to the account given by wid. The visitor's
 * openid is resolved with that account's AppId and AppSecret. If a binding row already exists it
 * is shown; otherwise the account needs unused quota in wx_Reports_Num. With quota left, the page
 * fetches the nickname, inserts a binding marked '使用中', then raises UsedNum and lowers UnusedNum
 * by one. Output is a table row written into lblInfo, with stored values HTML-encoded.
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
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.WeiXinComm;
using SelraDex.DBUtility;

namespace SelraDex.Web.weixin.ucard
{
    public partial class BindingList : System.Web.UI.Page
    {
         protected string openid = "";
         protected int wid = 0;
         protected string url = "";
         private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        protected void Page_Load(object sender, EventArgs e)
        {
            // wid selects the account whose credentials, bindings and quota are used throughout.
            wid = MyCommFun.RequestInt("wid");
            SelraDex.Model.wx_userweixin weixin = bll.GetModel(wid);
            // Resolves the visitor's openid through the account's AppId and AppSecret.
            openid = MyCommFun.GetOpenId(weixin.AppId, weixin.AppSecret);
                string sql="select * from [wx_sys_manager] where wid=" +wid+" and openid=@openid";
                DataTable dt = DbHelperSQL.Query(sql, new SqlParameter("@openid", openid ?? "")).Tables[0];
                // An existing binding is shown from the first row only, and no quota is used.
                if (dt.Rows.Count > 0)
                {
                   string userstring="<tr><td>"+HttpUtility.HtmlEncode(dt.Rows[0]["nickname"].ToString())+"</td><td>"+HttpUtility.HtmlEncode(dt.Rows[0]["flag"].ToString())+"</td><td>"+HttpUtility.HtmlEncode(dt.Rows[0]["bindingdate"].ToString())+"</td></tr>";  
                   lblInfo.Text = userstring;
                }
                else
                {
                     // If the account has no quota row, the page shows nothing and does not
                     // redirect.
                     sql = "select UnusedNum from wx_Reports_Num where wid=" + wid;
                     dt = DbHelperSQL.Query(sql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        // Binding needs at least one unused slot; zero or less goes to
                        // ErrorInfo.aspx.
                        if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                        {

                            WeiXinCRMComm weiXinCRMComm = new WeiXinCRMComm();
                            string msg = "";
                            string tokenStr = weiXinCRMComm.getAccessToken(wid, out msg);
                            string nickname = MyCommFun.GetUserInfo(tokenStr, openid);
                            // An empty nickname means nothing is bound and no quota is used.
                            if (nickname!="")
                            {
                                sql = "INSERT INTO [dbo].[wx_sys_manager]([wid],[openid],[nickname],[bindingdate],[flag],[remark])"
                                 + "VALUES(" + wid + ",@openid,@nickname ,@bindingdate ,'使用中','')";
                                if (DbHelperSQL.ExecuteSql(sql,
                                    new SqlParameter("@openid", openid ?? ""),
                                    new SqlParameter("@nickname", nickname ?? ""),
                                    new SqlParameter("@bindingdate", DateTime.Now.ToString())) > 0)
                                {
                                    // The counters are read again after the insert and written
                                    // back as new values: UsedNum 4 and UnusedNum 6 become 5 and
                                    // 5.
                                    sql = "select UsedNum,UnusedNum from wx_Reports_Num where wid=" + wid;
                                    dt = DbHelperSQL.Query(sql).Tables[0];
                                    if (dt.Rows.Count > 0)
                                    {
                                        sql = "UPDATE [dbo].[wx_Reports_Num] SET  [UsedNum] ='" + (Convert.ToInt32(dt.Rows[0]["UsedNum"].ToString()) + 1).ToString()
                                                + "',[UnusedNum]='" + (Convert.ToInt32(dt.Rows[0]["UnusedNum"].ToString()) - 1).ToString() + "' WHERE wid=" + wid;
                                        // The new binding row is only shown once the counter
                                        // update reports a changed row.
                                        if (DbHelperSQL.ExecuteSql(sql) > 0)
                                        {
                                            lblInfo.Text = "<tr><td>" + HttpUtility.HtmlEncode(nickname) + "</td><td>使用中</td><td>" + DateTime.Now + "</td></tr>";
                                        }
                                    }


                                }

                            }
                        }
                        else
                        {
                            Response.Redirect("ErrorInfo.aspx");

                        }
                    }

             }
          
            }
       
}
}

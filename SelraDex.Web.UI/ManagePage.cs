/*
 * Base class for back-office pages. OnInit sends any request that has no administrator in Session
 * to the login page, with the current URL as returnurl, so derived handlers can rely on
 * GetAdminInfo being non-null. The login page stores that object under SessionAdmin. The other
 * helpers build on it: its id finds the managed account, its role_id drives the permission query,
 * and its id and user_name go into the log.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using SelraDex.DBUtility;

namespace SelraDex.Web.UI
{
    /// <summary>
    /// 后台页面的基类：须已登录；取管理员、所管理的公众号，检查权限，写日志，提示信息
    /// </summary>
    public class ManagePage : Page
    {
        /// <summary>
        /// Session key shared with the login page, which writes the administrator under it.
        /// </summary>
        public const string SessionAdmin = "dt_session_admin_info";

        protected override void OnInit(EventArgs e)
        {
            if (GetAdminInfo() == null)
            {
                // Redirect ends the request, so base.OnInit and the page code never run for a
                // visitor who is not logged in.
                Response.Redirect(ResolveUrl("~/admin/login.aspx") + "?returnurl=" + HttpUtility.UrlEncode(Request.RawUrl));
            }
            base.OnInit(e);
        }

        /// <summary>
        /// 已登录的管理员，没有登录时为 null
        /// </summary>
        public Model.manager GetAdminInfo()
        {
            return Session[SessionAdmin] as Model.manager;
        }

        /// <summary>
        /// 当前管理员所管理的公众号
        /// </summary>
        public Model.wx_userweixin GetWeiXinCode()
        {
            return new BLL.wx_userweixin().GetModelByManager(GetAdminInfo().id);
        }

        /// <summary>
        /// 检查管理员的角色是否可在该导航下做该操作，不可时提示并结束
        /// </summary>
        public void ChkAdminLevel(string nav_name, string action_type)
        {
            Model.manager model = GetAdminInfo();
            // Returns 1 when the role's role_type is 1, whatever nav and action are asked for, or
            // when a value row matches both nav_name and action_type. It returns 0 when neither
            // holds or when the role id is not found.
            object allowed = DbHelperSQL.Query("select count(*) from dt_manager_role r where r.id=@role_id and (r.role_type=1 or exists"
                + " (select 1 from dt_manager_role_value v where v.role_id=r.id and v.nav_name=@nav_name and v.action_type=@action_type))",
                new SqlParameter("@role_id", model.role_id), new SqlParameter("@nav_name", nav_name), new SqlParameter("@action_type", action_type)).Tables[0].Rows[0][0];
            if (Convert.ToInt32(allowed) == 0)
            {
                Response.Write("<script>alert('您没有管理该页面的权限，请勿非法进入！');history.back();</script>");
                // End stops the page here, so callers need no check of their own after this
                // method.
                Response.End();
            }
        }

        /// <summary>
        /// 写管理日志（站点设置开启日志时）
        /// </summary>
        public void AddAdminLog(string action_type, string remark)
        {
            // The setting is loaded again on each call, so turning logging on or off takes effect
            // on the next action.
            if (new BLL.siteconfig().loadConfig().logstatus > 0)
            {
                Model.manager model = GetAdminInfo();
                new BLL.manager_log().Add(model.id, model.user_name, action_type, remark);
            }
        }

        /// <summary>
        /// 提示信息后转到 url（"back" 返回上一页，空则留在本页），再调用 callback
        /// </summary>
        protected void JscriptMsg(string msgtitle, string url, string msgcss)
        {
            JscriptMsg(msgtitle, url, msgcss, "");
        }

        protected void JscriptMsg(string msgtitle, string url, string msgcss, string callback)
        {
            // The message is encoded and wrapped in quotes, so quotes or line breaks in it cannot
            // break the script.
            string script = "alert(" + HttpUtility.JavaScriptStringEncode(msgtitle, true) + ");";
            if (callback != "")
            {
                // The callback name is inserted as given, and the typeof test skips the call when
                // no such function exists on the page.
                script += "if(typeof(" + callback + ")=='function'){" + callback + "();}";
            }
            if (url == "back")
            {
                script += "history.back();";
            }
            else if (url != "")
            {
                script += "location.href=" + HttpUtility.JavaScriptStringEncode(url, true) + ";";
            }
            // The fixed key means a second call in the same request is ignored, because a startup
            // script with the same type and key is registered only once.
            ClientScript.RegisterStartupScript(Page.GetType(), "JsPrint", script, true);
        }

        /// <summary>
        /// 提示信息后转到 url
        /// </summary>
        protected void ShowConfirmAlert(string msgtitle, string url)
        {
            JscriptMsg(msgtitle, url, "Success");
        }
    }
}

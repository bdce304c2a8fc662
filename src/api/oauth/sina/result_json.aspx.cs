/*
 * Answers with a JSON object describing the Sina user signed in through OAuth, using the name,
 * access token and openid kept in session. If any of the three is missing, or sina_helper.get_info
 * returns null, it writes an error object with ret 1. Otherwise it writes ret 0 with the user's
 * id, screen name, avatar and sex.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.API.OAuth;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.API;
using LitJson;
using Newtonsoft.Json;
using System.Text;

namespace SelraDex.Web.api.oauth.sina
{
    public class result_json : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string access_token = string.Empty;
            string openid = string.Empty;
            string usernick = string.Empty;

            if (Session["oauth_name"] != null && Session["oauth_access_token"] != null && Session["oauth_openid"] != null)
            {
                usernick = Session["oauth_name"].ToString();
                access_token = Session["oauth_access_token"].ToString();
                openid = Session["oauth_openid"].ToString();

                JsonData dr = sina_helper.get_info(access_token, openid);

                if (dr == null)
                {
                    Response.Write("{\"ret\":\"1\", \"msg\":\"出错啦，无法获取授权用户信息！\"}");
                }
                else
                {
                    StringBuilder jsonstr = new StringBuilder();

                    jsonstr.Append("{");
                    jsonstr.Append("\"ret\": \"0\", ");
                    jsonstr.Append(string.Format("\"msg\": \"{0}\", ", "获得用户信息成功！"));
                    // JsonConvert.ToString yields a quoted JSON string, so quotes or backslashes
                    // in these values are escaped.
                    jsonstr.Append(string.Format("\"oauth_name\": {0}, ", JsonConvert.ToString(usernick)));
                    jsonstr.Append(string.Format("\"oauth_access_token\": {0}, ", JsonConvert.ToString(access_token)));
                    // oauth_openid is taken from the profile's id field, not from the session
                    // openid used for the lookup.
                    jsonstr.Append(string.Format("\"oauth_openid\": {0}, ", JsonConvert.ToString(Convert.ToString(dr["id"]))));
                    jsonstr.Append(string.Format("\"nick\": {0}, ", JsonConvert.ToString(Convert.ToString(dr["screen_name"]))));
                    jsonstr.Append(string.Format("\"avatar\": {0}, ", JsonConvert.ToString(Convert.ToString(dr["profile_image_url"]))));
                    // Gender m maps to 男 and f to 女; any other value is reported as 保密.
                    if (dr["gender"].ToString() == "m")
                    {
                        jsonstr.Append("\"sex\": \"男\", ");
                    }
                    else if (dr["gender"].ToString() == "f")
                    {
                        jsonstr.Append("\"sex\": \"女\", ");
                    }
                    else
                    {
                        jsonstr.Append("\"sex\": \"保密\", ");
                    }
                    // birthday is always an empty string and is the last member, so it has no
                    // trailing comma.
                    jsonstr.Append(string.Format("\"birthday\": \"{0}\"", ""));

                    jsonstr.Append("}");

                    Response.Write(jsonstr.ToString());
                }
            }
            else
            {
                Response.Write("{\"ret\":\"1\", \"msg\":\"出错啦，Access Token已过期或不存在！\"}");
            }
        }
    }
}

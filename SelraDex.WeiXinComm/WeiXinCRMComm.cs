/*
 * Supplies a WeChat access token for each account, cached in the wx_property_info table. getAccess
 * returns the newest stored row while it still has more than RenewBefore seconds to live.
 * Otherwise it requests a new token from the WeChat token endpoint with the account's AppId and
 * AppSecret, replaces the account's rows with the new token and returns it. getAccessToken reduces
 * the result to the token text. Failures come back through the out parameter rather than as
 * exceptions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.WeiXinComm
{
    /// <summary>
    /// 公众号接口调用凭证 access_token：每个公众号（wid）一个，存于 wx_property_info，到期前一直用它，到期才向微信重取
    /// </summary>
    public class WeiXinCRMComm
    {
        /// <summary>到期前这么多秒就重取，免得交出去的凭证用不了多久</summary>
        private const int RenewBefore = 300;

        public string getAccessToken(int wid, out string error)
        {
            Model.wx_property_info info = getAccess(wid, out error);
            // Returns an empty string on failure, and error then holds the reason.
            return info == null ? "" : info.iContent;
        }

        /// <summary>
        /// 凭证（iContent）、有效秒数（expires_in）与取得时间（createDate）；取不到时为 null，原因在 error
        /// </summary>
        public Model.wx_property_info getAccess(int wid, out string error)
        {
            // Stays empty on success, including when the cached row is reused.
            error = "";
            try
            {
                DataTable dt = DbHelperSQL.Query("select top 1 iContent,expires_in,createDate from wx_property_info where wid=@wid order by id desc", new SqlParameter("@wid", wid)).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    Model.wx_property_info cached = new Model.wx_property_info { iContent = dt.Rows[0]["iContent"].ToString(), expires_in = dt.Rows[0]["expires_in"].ToString(), createDate = Convert.ToDateTime(dt.Rows[0]["createDate"]) };
                    // Example: expires_in 7200 fetched at 10:00 gives 7200 - 300 = 6900 seconds,
                    // so the cached row is reused until 11:55 and renewed after that.
                    if (cached.createDate.AddSeconds(Convert.ToInt32(cached.expires_in) - RenewBefore) > DateTime.Now)
                    {
                        return cached;
                    }
                }
                Model.wx_userweixin weixin = new BLL.wx_userweixin().GetModel(wid);
                if (weixin == null)
                {
                    error = "公众号不存在：" + wid;
                    return null;
                }
                string json = HttpHelper.GetHtml("https://api.weixin.qq.com/cgi-bin/token?grant_type=client_credential&appid=" + weixin.AppId + "&secret=" + weixin.AppSecret);
                JObject result = JObject.Parse(json);
                // A WeChat error reply has no access_token, so the raw JSON becomes the error text
                // and the stored row is left untouched.
                if (result["access_token"] == null)
                {
                    error = json;
                    return null;
                }
                // createDate is local time, the same clock the freshness test compares against.
                Model.wx_property_info info = new Model.wx_property_info { iContent = result["access_token"].ToString(), expires_in = result["expires_in"].ToString(), createDate = DateTime.Now };
                // Deleting before the insert leaves a single row per wid, and the select still
                // takes the highest id in case there are more.
                DbHelperSQL.ExecuteSql("delete from wx_property_info where wid=@wid", new SqlParameter("@wid", wid));
                DbHelperSQL.ExecuteSql("insert into wx_property_info (wid,iContent,expires_in,createDate) values (@wid,@iContent,@expires_in,@createDate)",
                    new SqlParameter("@wid", wid), new SqlParameter("@iContent", info.iContent), new SqlParameter("@expires_in", Convert.ToInt32(info.expires_in)), new SqlParameter("@createDate", info.createDate));
                return info;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }
    }
}

/*
 * Synchronizes the current account's followers into local "subscribe" response rows. btnGZZ gets
 * every follower openid from the messaging service and adds a subscribe event row for each openid
 * not yet stored. btnNC walks the stored subscribe rows that have no nickname yet, fetches each
 * nickname and writes it into extStr. Because the update writes a whole row, every other column is
 * copied back unchanged. Both handlers reuse one model instance, which is overwritten before each
 * Add or Update. The remaining handlers are empty.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.Web.UI;
using SelraDex.WeiXinComm;
using SelraDex.DBUtility;

namespace SelraDex.Web.admin.custommanage
{
    public partial class synCusInfo : ManagePage
    {
        /// <summary>
        /// Shared by both sync handlers.
        /// </summary>
        SelraDex.BLL.wx_response_BaseData responsebll = new SelraDex.BLL.wx_response_BaseData();
        /// <summary>
        /// One instance is reused per row; each handler sets its fields anew before every Add or
        /// Update.
        /// </summary>
        SelraDex.Model.wx_response_BaseData response = new SelraDex.Model.wx_response_BaseData();
        protected void Page_Load(object sender, EventArgs e)
        {
                                   
        }
        /// <summary>
        /// 从微信服务器获取关注我们的所有openid插入我们的本地数据库
        /// </summary>
        protected void btnGZZ_Click(object sender, EventArgs e)
        {
            //获取微信公众账
            SelraDex.Model.wx_userweixin userweixin = GetWeiXinCode();
            WeiXinCRMComm weixin = new WeiXinCRMComm();
            string msg = "";
            // The token is requested for the current account; if none comes back, the message
            // returned in msg is shown and the sync stops.
            string sToken = weixin.getAccessToken(userweixin.id, out msg);
            if (string.IsNullOrEmpty(sToken))
            {
                JscriptMsg(msg, "", "Error");
                return;
            }
            //取到该公众账号下所有关注者的OpenID
            List<string> openids = SelraDex.Common.MyCommFun.GetOpenIDs(sToken);
            // Loads the distinct subscribe rows already stored for this account, to compare them
            // against the server list.
            DataTable dt = responsebll.GetDistinctList("wid=" + userweixin.id + "and requestContent='subscribe'").Tables[0];
            // Nested scan compares each follower with every stored row: 1,000 followers and 800
            // rows mean 800,000 comparisons. The server openid is trimmed, the stored one is not.
            for (int i = 0; i < openids.Count; i++)
            {
                bool isexist = false;
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    //如果本地库已经存在则跳过，反之插入本地库
                    if (openids[i].ToString().Trim() == dt.Rows[j]["wx_openid"].ToString())
                    {
                        isexist = true;
                    }
                }
                // A follower with no stored row gets a new subscribe event row. Its wx_xmlContent
                // holds the account's wxId and extStr stays empty, so btnNC will later fill in its
                // nickname.
                if (isexist == false)
                {
                    response.wid = userweixin.id;
                    response.wx_openid = openids[i].ToString().Trim();
                    response.requestType = "Event";
                    response.requestContent = "subscribe";
                    response.responseType = "none";
                    response.reponseContent = "未取到关键词对应的数据";
                    response.createTime = string.Empty;
                    response.wx_xmlContent = userweixin.wxId;
                    response.createDate = DateTime.Now;
                    response.flag = 0;
                    response.rType = string.Empty;
                    response.remark = string.Empty;
                    response.extInt = 0;
                    response.extStr = string.Empty;
                    response.extStr2 = string.Empty;
                    response.extStr3 = string.Empty;
                    responsebll.Add(response);

                }


            }


        }
        /// <summary>
        /// 从本地数据库取关注用户的openid，然后去微信服务器取昵称同步到本地数据库
        /// </summary>
        protected void btnNC_Click(object sender, EventArgs e)
        {
            //获取微信公众账
            SelraDex.Model.wx_userweixin userweixin = GetWeiXinCode();
            WeiXinCRMComm weixin = new WeiXinCRMComm();
            string msg = "";
            string sToken = weixin.getAccessToken(userweixin.id, out msg);
            if (string.IsNullOrEmpty(sToken))
            {
                JscriptMsg(msg, "", "Error");
                return;
            }
            DataTable dt = responsebll.GetList("wid=" + userweixin.id + "and requestContent='subscribe'").Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Only rows with an empty extStr are fetched, so running this again only fills
                // gaps. A nickname that comes back empty leaves the row due for the next run.
                if (string.IsNullOrEmpty(dt.Rows[i]["extStr"].ToString()))
                {
                    string nc = MyCommFun.GetUserInfo(sToken, dt.Rows[i]["wx_openid"].ToString());
                    // Every column is copied from the row so that Update rewrites them with their
                    // current values and only extStr changes.
                    response.id = Convert.ToInt32(dt.Rows[i]["id"].ToString());
                    response.wid = Convert.ToInt32(dt.Rows[i]["wid"].ToString());
                    response.wx_openid = dt.Rows[i]["wx_openid"].ToString();
                    response.requestType = dt.Rows[i]["requestType"].ToString();
                    response.requestContent = dt.Rows[i]["requestContent"].ToString();
                    response.responseType = dt.Rows[i]["responseType"].ToString();
                    response.reponseContent = dt.Rows[i]["reponseContent"].ToString();
                    response.createTime = dt.Rows[i]["createTime"].ToString();
                    response.wx_xmlContent = dt.Rows[i]["wx_xmlContent"].ToString();
                    // An empty createDate makes Convert.ToDateTime throw; there is no catch, so
                    // the sync stops at that row.
                    response.createDate = Convert.ToDateTime(dt.Rows[i]["createDate"].ToString());
                    // A null flag or extInt reads as an empty string and is stored as 0.
                    if (!string.IsNullOrEmpty(dt.Rows[i]["flag"].ToString()))
                    {
                        response.flag = Convert.ToInt32(dt.Rows[i]["flag"].ToString());
                    }
                    else
                    {
                        response.flag = 0;
                    }
                    response.rType = dt.Rows[i]["rType"].ToString();
                    response.remark = dt.Rows[i]["remark"].ToString();
                    if (!string.IsNullOrEmpty(dt.Rows[i]["extInt"].ToString()))
                    {
                        response.extInt = Convert.ToInt32(dt.Rows[i]["extInt"].ToString());
                    }
                    else
                    {
                        response.extInt = 0;
                    }
                    response.extStr = nc;
                    response.extStr2 = dt.Rows[i]["extStr2"].ToString();
                    response.extStr3 = dt.Rows[i]["extStr3"].ToString();
                    responsebll.Update(response);

                }


            }
            // Reports completion and reloads the page, passing on the rid from the request.
            JscriptMsg("同步完成", "synCusInfo.aspx?rid=" + MyCommFun.RequestInt("rid"), "Success");

        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {

        }
        protected void ddlCategoryId_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        protected void ddlProperty_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        protected void btnSearch_Click(object sender, EventArgs e)
        {

        }
        protected void lbtnViewImg_Click(object sender, EventArgs e)
        {

        }
        protected void lbtnViewTxt_Click(object sender, EventArgs e)
        {

        }
    }
}

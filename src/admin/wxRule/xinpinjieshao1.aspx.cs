/*
 * Lists the reply content items of one rule, lets the user delete the checked items and sends the
 * checked items as a news message to subscribers. The rule is chosen by filtering wx_requestRule
 * on the current account's wid, on a keyword picked from the type query value and, for managers
 * whose role_id is not 1, on their own uId; the first matching row's id is used. Page_Load does
 * this lookup and binds rptList, and rptList_ItemDataBound repeats the same lookup to build each
 * edit link. Delete also removes the article linked through "aid=" in detailUrl. Send builds a
 * JSON article list per subscriber and posts it with a fresh access token.
 */
namespace SelraDex.Web.admin.wxRule
{
    using System;
    using System.Web.UI;
	using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Data;
    public class xinpinjieshao1 : SelraDex.Web.UI.ManagePage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HyperLink hlAddTuWen;
        protected LinkButton btnSend;
        protected LinkButton btnDelete;
        SelraDex.BLL.wx_response_BaseData responsebll = new SelraDex.BLL.wx_response_BaseData();
        SelraDex.BLL.wx_requestRuleContent rcbll = new SelraDex.BLL.wx_requestRuleContent();
        SelraDex.BLL.article artbll = new SelraDex.BLL.article();
        SelraDex.BLL.wx_userweixin userbll = new SelraDex.BLL.wx_userweixin();
        SelraDex.BLL.wx_requestRule requestbll = new SelraDex.BLL.wx_requestRule();
        protected string keywords = string.Empty;
        protected Label lblKeyWords;
        protected Repeater rptList;

        protected void Page_Load(object sender, System.EventArgs e)
        {            
            if (!Page.IsPostBack)
            {
                int wid;

                SelraDex.Model.wx_userweixin modelw = GetWeiXinCode();
                wid = modelw.id;
                
                string UserName = GetAdminInfo().user_name;
                // A fixed prefix is stripped from the manager name, and its quotes are doubled
                // before the name is looked up in dt_manager.
                UserName = UserName.Replace("SelraDex=", "");
                DataTable dt1 = SelraDex.DBUtility.DbHelperSQL.Query("select * from dt_manager where user_name='" + UserName.Replace("'", "''") + "'").Tables[0];
                string uid = "";
                // uid stays empty when no manager row matches.
                if (dt1.Rows.Count > 0)
                {
                    uid = dt1.Rows[0]["id"].ToString();
                }
                int rid = 0;

                string condition = "";
                string type = Request.QueryString["type"] ?? "";
                // Each known type code selects one reqKeywords value; any other type adds no
                // keyword filter, so the account's first rule is used.
                switch (type)
                {
                    case "xpjs":
                        condition = " and reqKeywords='@新品介绍'";
                        break;
                    case "dncx":
                        condition = " and reqKeywords='@店内促销'";
                        break;
                    case "czgh":
                        condition = " and reqKeywords='@车主关怀'";
                        break;
                    case "lxwm":
                        condition = " and reqKeywords='@联系我们'";
                        break;
                    default:
                        condition = "";
                        break;
                }

                SelraDex.Model.manager adminModel = GetAdminInfo();
                string condition2 = "";
                // role_id 1 sees every rule of the account; any other role sees only rules whose
                // uId is its own id.
                if (adminModel.role_id == 1)
                {
                    condition2 = "wid=" + wid + condition;
                }
                else
                {
                    condition2 = "uId=" + uid + " and wid=" + wid + condition;
                }
                DataTable dt = requestbll.GetList(condition2).Tables[0];
                // Only the first matching rule is used, and rid stays 0 when none matches.
                if (dt.Rows.Count > 0)
                {
                    rid = Convert.ToInt32(dt.Rows[0]["id"].ToString());
                }
                SelraDex.BLL.wx_requestRule bll = new SelraDex.BLL.wx_requestRule();
                SelraDex.Model.wx_requestRule model = bll.GetModel(rid);
                // The keyword label is cut to 10 characters with a "..." suffix.
                lblKeyWords.Text = SelraDex.Common.MyCommFun.SubStrAddSuffix(model.reqKeywords, 10, "...");
                // The add link carries rid and type so that the edit page saves into this rule and
                // returns to this filtered list.
                hlAddTuWen.NavigateUrl = "xinpinjieshao.aspx?rid=" + rid + "&action=" + SelraDex.Common.MXEnums.ActionEnum.Add + "&type=" + Request.QueryString["type"];
                RptBind(Convert.ToInt32(rid), Convert.ToInt32(uid));
            }           
        }

        #region 数据绑定=================================
        /// <summary>
        /// The ORDER BY clause travels inside the where text, so items come back sorted by seq; the
        /// role rule is the same as in Page_Load.
        /// </summary>
        private void RptBind(int rid, int uid)
        {
            SelraDex.Model.manager adminModel = GetAdminInfo();
            string strWhere = "";
            if (adminModel.role_id == 1)
            {
                strWhere = "rId=" + rid + "order by seq asc";
            }
            else
            {
                strWhere = "rId=" + rid + " and uId=" + uid + " order by seq asc";
            }
            rptList.DataSource = rcbll.GetList(strWhere);
            rptList.DataBind();
        }
        #endregion
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            int count = 0;
            int errorCount = 0;
            // Every repeater row is visited, and only checked rows are deleted, each one reloaded
            // by the id in its hidden field.
            for (int i = 0; i < rptList.Items.Count; i++)
            {
                int id = Convert.ToInt32(((HiddenField)rptList.Items[i].FindControl("hidId")).Value);
                CheckBox cb = (CheckBox)rptList.Items[i].FindControl("chkId");
                if (cb.Checked)
                {
                    SelraDex.Model.wx_requestRuleContent model1 = new SelraDex.Model.wx_requestRuleContent();
                    model1 = rcbll.GetModel(id);
                    if (model1.detailUrl != "" && model1.detailUrl!=null && model1.detailUrl.IndexOf("aid=") >= 0)
                    {
                        int index = model1.detailUrl.IndexOf("aid=") + 4;
                        // For a detailUrl ending in "&aid=42", aid is 42, and article 42 is
                        // deleted along with the content record.
                        int aid = Convert.ToInt32(model1.detailUrl.Substring(index, model1.detailUrl.Length - index));

                        // The && stops early, so the article is deleted only after the content
                        // record is deleted, and the row counts as a success only if both succeed.
                        if (rcbll.Delete(id) && artbll.Delete(aid))
                        {
                            count += 1;
                        }
                        else
                        {
                            errorCount += 1;
                        }
                    }
                    else
                    {
                        if (rcbll.Delete(id) )
                        {
                            count += 1;
                        }
                        else
                        {
                            errorCount += 1;
                        }
                    }
                }
            }
            // The same success and failure counts go to the admin log and to the message shown
            // before returning to the filtered list.
            AddAdminLog(SelraDex.Common.MXEnums.ActionEnum.Delete.ToString(), "删除图文回复信息" + count + "条，失败" + errorCount + "条");
            JscriptMsg("删除成功" + count + "条，失败" + errorCount + "条！", "xinpinjieshao1.aspx?type=" + Request.QueryString["type"], "Success");
        }
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {            
            switch (e.CommandName)
            {
                case "toIndex":
                    {
                        int id = int.Parse(e.CommandArgument.ToString());             
                        break;
                    }                
            } 
        }
		/// <summary>
		/// The rule lookup runs once for every repeater item, header and footer included, because
		/// it comes before the item-type check; it repeats Page_Load's steps so that edit links
		/// point at the same rule.
		/// </summary>
		protected void rptList_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
            int wid;
            SelraDex.Model.wx_userweixin modelw = GetWeiXinCode();
            wid = modelw.id;

            string UserName = GetAdminInfo().user_name;
            UserName = UserName.Replace("SelraDex=", "");
            DataTable dt1 = SelraDex.DBUtility.DbHelperSQL.Query("select * from dt_manager where user_name='" + UserName.Replace("'", "''") + "'").Tables[0];
            string uid = "";
            if (dt1.Rows.Count > 0)
            {
                uid = dt1.Rows[0]["id"].ToString();
            }
            
            int rid = 0;

            string condition = "";
            string type = Request.QueryString["type"] ?? "";
            switch (type)
            {
                case "xpjs":
                    condition = " and reqKeywords='@新品介绍'";
                    break;
                case "dncx":
                    condition = " and reqKeywords='@店内促销'";
                    break;
                case "czgh":
                    condition = " and reqKeywords='@车主关怀'";
                    break;
                case "lxwm":
                    condition = " and reqKeywords='@联系我们'";
                    break;
                default:
                    condition = "";
                    break;
            }

            SelraDex.Model.manager adminModel = GetAdminInfo();
            string condition2 = "";
            if (adminModel.role_id == 1)
            {
                condition2 = "wid=" + wid + condition;
            }
            else
            {
                condition2 = "uId=" + uid + " and wid=" + wid + condition;
            }
            DataTable dt = requestbll.GetList(condition2).Tables[0];
            if (dt.Rows.Count > 0)
            {
                rid = Convert.ToInt32(dt.Rows[0]["id"].ToString());
            }
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				HyperLink hlEdit = (HyperLink)e.Item.FindControl("hlEdit");
				HiddenField hidId = (HiddenField)e.Item.FindControl("hidId");
                // The edit link carries rid, the row's content id, the Edit action and the type
                // filter.
                hlEdit.NavigateUrl = "xinpinjieshao.aspx?rid=" + rid + "&id=" + hidId.Value + "&action=" + SelraDex.Common.MXEnums.ActionEnum.Edit + "&type=" + Request.QueryString["type"];
			}
		}

        /// <summary>
        /// The outer loop runs once per subscriber and the inner loop rebuilds the article list
        /// from the checked rows each time. Records are marked as sent only on the first subscriber
        /// (k == 0), so the counts refer to items and not to messages: with 3 subscribers and 2
        /// checked items, count is 2 and Send is called 3 times with two articles each.
        /// </summary>
        protected void btnSend_Click(object sender, EventArgs e)
        {
            int count = 0;
            int errorCount = 0;
            DataTable userDt = GetAllUserOpenId();
            string newStr = "";
            for (int k = 0; k < userDt.Rows.Count; k++)
            {
                int ii = 0;
                newStr = "";
                string wx_openid = "";
                string title = "";
                string description = "";
                string url = "";
                string picurl = "";

                for (int i = 0; i < rptList.Items.Count; i++)
                {
                    int id = Convert.ToInt32(((HiddenField)rptList.Items[i].FindControl("hidId")).Value);
                    CheckBox cb = (CheckBox)rptList.Items[i].FindControl("chkId");
                    if (cb.Checked)
                    {
                        ii += 1;
                        SelraDex.Model.wx_requestRuleContent model1 = new SelraDex.Model.wx_requestRuleContent();
                        model1 = rcbll.GetModel(id);
                        model1.remark = "已发送";
                        model1.createDate = SelraDex.Common.Utils.StrToDateTime(DateTime.Now.ToString());
                        // Each field is JavaScript-string-encoded so that quotes and line breaks
                        // keep the JSON valid, and the picture URL is prefixed with the site root.
                        newStr += "{\"title\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(model1.rContent) + "\",\"description\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(model1.rContent2) + "\",\"url\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(model1.detailUrl) + "\",\"picurl\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(SelraDex.Common.MyCommFun.getWebSite() + model1.picUrl) + "\"},";
                        if (k == 0)
                        {
                            if (rcbll.Update(model1))
                            {
                                count += 1;
                            }
                            else
                            {
                                errorCount += 1;
                            }
                        }
                    }
                }
                // With nothing checked, the list is already empty for the first subscriber, so the
                // loop stops before any message is sent or record updated.
                if (newStr.Length == 0)
                {
                    break;
                }
                // Removes the comma left after the last article object.
                newStr = newStr.Substring(0, newStr.Length - 1);

                Send(userDt.Rows[k]["wx_openid"].ToString(),newStr);
            }

            AddAdminLog(SelraDex.Common.MXEnums.ActionEnum.Edit.ToString(), "发送消息" + count + "条，失败" + errorCount + "条");
            JscriptMsg("发送成功" + count + "条，失败" + errorCount + "条！", "xinpinjieshao1.aspx?type=" + Request.QueryString["type"], "Success");
        }

        /// <summary>
        /// Wraps the article list in a news message addressed to one openid, fetches an access
        /// token for the current account on every call and returns the text that SendMsg gives
        /// back.
        /// </summary>
        public string Send(string openid,string newStr)
        {
            SelraDex.Model.wx_userweixin modelw = GetWeiXinCode();

            string wxcontent = "{\"touser\":\"" + openid + "\",\"msgtype\":\"news\",\"news\":{\"articles\": [" + newStr + "]}}";

            SelraDex.WeiXinComm.WeiXinCRMComm weixin1 = new SelraDex.WeiXinComm.WeiXinCRMComm();
            string error;
            
            string accesstoken1 = weixin1.getAccessToken(modelw.id, out error);
            string returnText = SelraDex.Common.MyCommFun.SendMsg(accesstoken1, wxcontent);

            return returnText;
        }

        public DataTable GetAllUserOpenId()
        {
            SelraDex.Model.wx_userweixin modelw = GetWeiXinCode();

            // Selects this account's rows whose requestContent is "subscribe"; btnSend_Click reads
            // their wx_openid column as the recipients.
            DataTable dt = responsebll.GetDistinctList("wid=" + modelw.id + "and requestContent='subscribe'").Tables[0];
            return dt;
        }


    }
	
}

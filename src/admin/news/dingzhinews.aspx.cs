/*
 * An admin page that lists the users whose openids arrive comma-separated in the query string,
 * lets the operator tick some of them, and on Send pushes every article whose id is in the newsid
 * list to each ticked user as one WeChat news message. RptBind runs only on the first request: it
 * binds the repeater and copies newsid into a hidden field so the postback can read it back.
 * btnSend_Click rebuilds the articles for each ticked row, updates each article record and calls
 * Send. The success and failure counts it reports come from those record updates, not from the
 * WeChat responses.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.BLL;
using SelraDex.Model;
using SelraDex.WeiXinComm;
using Senparc.Weixin.MP;
using SelraDex.Common;

namespace SelraDex.Web.admin.news
{
    public partial class dingzhinews : SelraDex.Web.UI.ManagePage
    {
        /// <summary>
        /// Refilled from hidNewsid once for every ticked row during a send.
        /// </summary>
        protected string[] ArrayNewsid;//图文Id
        /// <summary>
        /// Set only in RptBind, so on a postback it stays null.
        /// </summary>
        protected string[] ArrayOpenid;
        protected int rid;
        private SelraDex.BLL.wx_requestRuleContent rcbll = new SelraDex.BLL.wx_requestRuleContent();
        private SelraDex.BLL.wx_ucard_users ucardbll = new SelraDex.BLL.wx_ucard_users();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, before the postback check, so it is set for both the first
            // load and the Send postback.
            rid = MyCommFun.RequestInt("rid");
            // Binding only on the first request keeps the repeater items rebuilt from view state
            // on postback, so the checkbox states are still there when btnSend_Click reads them.
            if (!Page.IsPostBack)
            {
                RptBind();
            }
        }
        #region 初始化信息==========================
        private void RptBind()
        {
            string strwhere = "";
            // The openid parameter must be present, because ToString on a missing value throws; an
            // empty value skips the binding.
            string openid = Request.QueryString["openid"].ToString();
            if (openid != "")
            {
                ArrayOpenid = openid.Split(',');
                for (int i = 0; i < ArrayOpenid.Length; i++)
                {
                    // Single quotes are doubled, and no space comes before "or", so "a,b" yields
                    // "or openid='a'or openid='b'".
                    strwhere = strwhere + "or openid='" + ArrayOpenid[i].Replace("'", "''") + "'";
                }
                // The constant first clause gives the OR chain a left-hand operand: "openid='no'or
                // openid='a'or openid='b'".
                rptList.DataSource = ucardbll.GetList("openid='no'" + strwhere).Tables[0];
                rptList.DataBind();
            }

            //将图文id赋值
            string newsid = Request.QueryString["newsid"].ToString();
            // Keeping the ids in the hidden field lets btnSend_Click use them after the postback.
            hidNewsid.Value = newsid;
        }

        #endregion

        #region 数据绑定操作===================================
        protected void rptList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "toIndex":
                    int chooseid = int.Parse(e.CommandArgument.ToString());
                    break;
            }
        }
        protected void rptList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
        }
        #endregion


        protected void btnSend_Click(object sender, EventArgs e)
        {
            int susAddCount = 0;
            int errorAddCount = 0;
            for (int i = 0; i < rptList.Items.Count; i++)
            {

                // Each repeater row carries its openid in a hidden field next to its checkbox.
                string openid = ((HiddenField)rptList.Items[i].FindControl("hidOpenId")).Value;
                CheckBox cb = (CheckBox)rptList.Items[i].FindControl("chkId");
                if (cb.Checked == true)
                {
                    string newStr = "";
                    // With no ids, newStr stays empty and Send still posts an empty articles
                    // array.
                    if (hidNewsid.Value != "")
                    {
                        ArrayNewsid = hidNewsid.Value.Split(',');
                        for (int j = 0; j < ArrayNewsid.Length; j++)
                        {
                            // Empty pieces, such as the one a trailing comma leaves, are skipped.
                            // A non-numeric piece makes Convert.ToInt32 throw.
                            if (ArrayNewsid[j] != "")
                            {
                                int newid = Convert.ToInt32(ArrayNewsid[j]);//图文Id
                                SelraDex.Model.wx_requestRuleContent modelrc = new SelraDex.Model.wx_requestRuleContent();
                                modelrc = rcbll.GetModel(newid);
                                // The record is marked as sent and stamped with the current time
                                // before it is written back.
                                modelrc.remark = "已发送";
                                modelrc.createDate = Utils.StrToDateTime(System.DateTime.Now.ToString());
                                // Each article becomes one JSON object with its values escaped for
                                // JavaScript and the site prefix on the picture path, so two ids
                                // give "{...},{...}".
                                newStr = newStr + (newStr == "" ? "" : ",") + "{\"title\":\"" + HttpUtility.JavaScriptStringEncode(modelrc.rContent) + "\",\"description\":\"" + HttpUtility.JavaScriptStringEncode(modelrc.rContent2) + "\",\"url\":\"" + HttpUtility.JavaScriptStringEncode(modelrc.detailUrl) + "\",\"picurl\":\"" + HttpUtility.JavaScriptStringEncode(MyCommFun.getWebSite() + modelrc.picUrl) + "\"}";
                                // The counts are per record per ticked user, so 2 users and 3 ids
                                // give up to 6 successes.
                                if (rcbll.Update(modelrc))
                                {
                                    susAddCount = susAddCount + 1;
                                }
                                else
                                {
                                    errorAddCount = errorAddCount + 1;
                                }

                            }
                        }
                    }
                    // The message goes out even when the record updates fail, and the response is
                    // discarded.
                    Send(openid, newStr.TrimEnd(','));
                }
            }

            //配置日志           
            AddAdminLog(SelraDex.Common.MXEnums.ActionEnum.Edit.ToString(), "发送消息" + susAddCount + "条，失败" + errorAddCount + "条");
            JscriptMsg("发送成功" + susAddCount + "条，失败" + errorAddCount + "条！", "newslist.aspx?rid=" + MyCommFun.RequestInt("rid"), "Success");
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="openid"></param>
        /// <param name="newStr"></param>
        public string Send(string openid, string newStr)
        {
            // The access token is fetched again on every call, so each ticked user costs one token
            // lookup.
            SelraDex.Model.wx_userweixin uw = GetWeiXinCode();//获得微信公众号信息
            // The articles string is put into the JSON as it is, so it must already be a valid
            // comma-separated list of objects.
            string formList = "{\"touser\":\"" + openid + "\",\"msgtype\":\"news\",\"news\":{\"articles\": [" + newStr + "]}}";

            WeiXinCRMComm wx = new WeiXinCRMComm();
            string error = "";
            string access = wx.getAccessToken(uw.id, out error);
            string responseString = MyCommFun.SendMsg(access, formList);

            return responseString;
        }
    }
}

/*
 * Lets a user enter a card number and then goes on either to top-up or to the record page. On
 * first load it takes openid from the query string, or fetches one with the AppId and AppSecret of
 * the wid's account. It saves wid and openid into hidden fields, or stops with an alert if openid
 * is empty. Both buttons read txtCardno from the posted form and send an empty value or an unknown
 * SF_BRXXK card number to WarningShow. The submit button redirects to jzktf.aspx with the card
 * number, the patient's hzxm, openid and wid. The other button redirects to jfrecord.aspx with the
 * card number alone.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.Web.weixin;


namespace SelraDex.Web.chengshifuwu
{
    public partial class jzktfinput : WeiXinPage
    {
        #region 参数
        public string openid = "";
        public int wid = 0;

        /// <summary>
        /// Loads the wx_userweixin record for wid so its AppId and AppSecret can be used to fetch
        /// an openid.
        /// </summary>
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");

                SelraDex.Model.wx_userweixin wei = bll.GetModel(wid);

                if (openid == "" || openid is null)
                {
                    try
                    {
                        // If wid has no record, wei is null and this line throws. Like any other
                        // failure here, that sends the user to GetCSFWJZKTFInputUrl().
                        openid = MyCommFun.GetOpenId(wei.AppId, wei.AppSecret);
                    }
                    catch
                    {
                        Response.Redirect(GetCSFWJZKTFInputUrl());
                    }
                }
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();
                    return;
                }
                else
                {
                    // Set only on the first load; btnPost_OnClick later reads these posted values
                    // to build the jzktf.aspx link.
                    hidwid.Value = wid.ToString();
                    hidopenid.Value = openid;
                }
            }

        }
        protected void btnPost_OnClick(Object sender, EventArgs e)
        {
            string cardNo = Request.Form["txtCardno"];
            if (!string.IsNullOrEmpty(cardNo))
            {
                // Doubles each single quote so the typed number fits inside the quoted SQL
                // literal.
                string strSql = "select * from SF_BRXXK where cardno='" + cardNo.Replace("'", "''") + "'";
                DataTable dt = DbHelperSQL.QueryHIS(strSql, 68, "HIS").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    // The card holder name is hzxm from the first matching SF_BRXXK row.
                    string selUrl = "jzktf.aspx?cardno=" + cardNo + "&cardname=" + dt.Rows[0]["hzxm"].ToString() + "&openid=" + hidopenid.Value + "&wid=" + hidwid.Value;
                    Response.Redirect(selUrl);
                }
                else
                {
                    string warning = "WarningShow.aspx?Msg=输入卡号有误,请重新输入!";
                    Response.Redirect(warning);
                }

            }
            else
            {
                string warning = "WarningShow.aspx?Msg=卡号不能为空!";
                Response.Redirect(warning);
            }
        }
        protected void reset_OnClick(Object sender, EventArgs e)
        {

            string cardNo = Request.Form["txtCardno"];
            if (!string.IsNullOrEmpty(cardNo))
            {
                string strSql = "select * from SF_BRXXK where cardno='" + cardNo.Replace("'", "''") + "'";
                DataTable dt = DbHelperSQL.QueryHIS(strSql, 68, "HIS").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    // Unlike the submit button, this link carries only the card number, without
                    // openid or wid.
                    string selUrl = "jfrecord.aspx?cardno=" + cardNo;
                    Response.Redirect(selUrl);
                }
                else
                {
                    string warning = "WarningShow.aspx?Msg=输入卡号有误,请重新输入!";
                    Response.Redirect(warning);
                }

            }
            else
            {
                string warning = "WarningShow.aspx?Msg=卡号不能为空!";
                Response.Redirect(warning);
            }

        }
    }
}

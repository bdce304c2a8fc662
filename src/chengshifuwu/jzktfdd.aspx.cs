/*
 * Prepares a recharge order page from query-string values. On first load it requires openid and
 * total_fee, writing a red error message and stopping if either is missing or empty. Otherwise it
 * makes an order number from the current time, then copies card number, card name, balance, fee
 * and openid into public fields and matching hidden fields.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.BLL;
using SelraDex.Web.weixin;
using SelraDex.DBUtility;
using SelraDex.Common;
namespace SelraDex.Web.chengshifuwu
{
    public partial class jzktfdd : WeiXinPage
    {
        public string strOrderno = "";
        public string strcardno = "";
        public string strcardname = "";
        public string strtotal_fee = "";
        public string strJzkye = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, before the postback check.
            OnlyWeiXinLook();
            if (!IsPostBack)
            {
                string openid = Request.QueryString["openid"];
                string total_fee = Request.QueryString["total_fee"];
                string cardno = Request.QueryString["cardno"];
                string cardname = Request.QueryString["cardname"];
                string jzkye = Request.QueryString["jzkye"];
                if (string.IsNullOrEmpty(openid) || string.IsNullOrEmpty(total_fee))
                {
                    Response.Write("<span style='color:#FF0000;font-size:20px'>" + "页面传参出错,请返回重试" + "</span>");
                    return;
                }
                // The order number is the local time to the second as 14 digits, year first.
                strOrderno = DateTime.Now.ToString("yyyyMMddHHmmss");//产生订单号 
                // cardno, cardname and jzkye are not checked and may be null here.
                this.strcardno = cardno;
                hidcardno.Value = cardno;
                this.strcardname = cardname;
                hidcardname.Value = cardname;
                this.strJzkye = jzkye;
                hidjzkye.Value = jzkye;
                this.strtotal_fee = total_fee;
                hidtotal_fee.Value = total_fee;
                hidopenid.Value = openid;
            }
        }
        protected void submit_OnClick(object sender, EventArgs e)
        {
        }
    }
}

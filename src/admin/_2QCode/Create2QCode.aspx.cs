/*
 * Shows a WeChat QR code inside the page's iframe. On every load the code reads the current
 * admin's account, gets an access token for it, asks for a QR ticket with the fixed request body,
 * and points the iframe at the show-QR address for that ticket. If any step throws, no address is
 * set and an error message with the "back" target is shown instead.
 */
using System;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.WeiXinComm;
using System.Web.UI.WebControls;
using ThoughtWorks.QRCode.Codec;
using SelraDex.Web.UI;
using System.Web;
using System.Web.UI;
namespace SelraDex.Web.admin._2QCode
{
    public partial class Create2QCode : SelraDex.Web.UI.ManagePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            // The request body asks for a permanent string-scene code whose scene value is always
            // "123", so every load requests the same scene.
            string js = "{\"action_name\": \"QR_LIMIT_STR_SCENE\", \"action_info\": {\"scene\": {\"scene_str\": \"123\"}}}";
            try
            {
                WeiXinCRMComm crm = new WeiXinCRMComm();
                string ErrInfo = "";
                string token = crm.getAccessToken(model.id, out ErrInfo);
                string ticket = MyCommFun.CreateQrCode(token, js);
                string url = "https://mp.weixin.qq.com/cgi-bin/showqrcode?ticket=" + ticket;
                this.iframe1.Attributes["src"] = url;
            }
            catch
            {
                base.JscriptMsg("公众号接口服务出错！", "back", "Error");
            }
        }
    }
}

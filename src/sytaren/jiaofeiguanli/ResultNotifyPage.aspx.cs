using System;
using SelraDex.Web.sytaren.jiaofeiguanli.business;

namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    /// <summary>
    /// 支付结果通知回调处理页面（web.config 的 WxPayNotifyUrl）
    /// </summary>
    public class ResultNotifyPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            new ResultNotify(this).ProcessNotify();
        }
    }
}

using System;
using System.IO;
using System.Text;
using System.Web.UI;

namespace SelraDex.Web.sytaren.jiaofeiguanli.lib
{
    /// <summary>
    /// 微信支付后台回调（支付结果通知、扫码支付模式一）的基类：读出 POST 来的 XML 并验签名
    /// </summary>
    public class Notify
    {
        public Page page { get; set; }

        public Notify(Page page)
        {
            this.page = page;
        }

        /// <summary>
        /// 回调的数据；读不出或签名不对时回复 FAIL 并结束本次请求
        /// </summary>
        public WxPayData GetNotifyData()
        {
            string xml;
            using (StreamReader reader = new StreamReader(page.Request.InputStream, Encoding.UTF8))
            {
                xml = reader.ReadToEnd();
            }
            Log.Info(this.GetType().ToString(), "Receive data from WeChat : " + xml);
            WxPayData data = new WxPayData();
            try
            {
                data.FromXml(xml);
                data.CheckSign();
            }
            catch (Exception ex)
            {
                WxPayData res = new WxPayData();
                res.SetValue("return_code", "FAIL");
                res.SetValue("return_msg", ex.Message);
                Log.Error(this.GetType().ToString(), "Sign check error : " + res.ToXml());
                page.Response.Write(res.ToXml());
                page.Response.End();
            }
            return data;
        }

        public virtual void ProcessNotify()
        {
        }
    }
}

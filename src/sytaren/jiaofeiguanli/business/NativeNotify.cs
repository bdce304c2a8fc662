using System;
using System.Web.UI;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    /// <summary>
    /// 扫码支付模式一的回调：顾客扫了 NativePay.GetPrePayUrl 的二维码后，微信支付后台带 openid 与 product_id 来问订单，
    /// 这里为该商品统一下单（NATIVE），回复带签名的 prepay_id
    /// </summary>
    public class NativeNotify : Notify
    {
        public NativeNotify(Page page) : base(page) { }

        public override void ProcessNotify()
        {
            WxPayData notifyData = GetNotifyData();
            if (!notifyData.IsSet("openid") || !notifyData.IsSet("product_id"))
            {
                Reply("FAIL", "回调数据异常", null);
            }
            WxPayData unifiedOrderResult = null;
            try
            {
                unifiedOrderResult = UnifiedOrder(notifyData.GetValue("openid").ToString(), notifyData.GetValue("product_id").ToString());
            }
            catch (Exception ex)
            {
                Log.Error(this.GetType().ToString(), "UnifiedOrder failure : " + ex.Message);
            }
            if (unifiedOrderResult == null || !unifiedOrderResult.IsSet("prepay_id"))
            {
                Reply("FAIL", "统一下单失败", null);
            }
            Reply("SUCCESS", "OK", unifiedOrderResult.GetValue("prepay_id").ToString());
        }

        /// <summary>
        /// 为商品统一下单（订单内容同 NativePay 模式二）
        /// </summary>
        private WxPayData UnifiedOrder(string openId, string productId)
        {
            WxPayData req = new WxPayData();
            req.SetValue("body", "test1");
            req.SetValue("attach", "test2");
            req.SetValue("out_trade_no", WxPayApi.GenerateOutTradeNo());
            req.SetValue("total_fee", 1);
            req.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));
            req.SetValue("time_expire", DateTime.Now.AddMinutes(10).ToString("yyyyMMddHHmmss"));
            req.SetValue("goods_tag", "jjj3");
            req.SetValue("trade_type", "NATIVE");
            req.SetValue("openid", openId);
            req.SetValue("product_id", productId);
            return WxPayApi.UnifiedOrder(req, 6);
        }

        /// <summary>
        /// 回复微信支付后台并结束：成功时带 prepay_id 与签名
        /// </summary>
        private void Reply(string code, string msg, string prepayId)
        {
            WxPayData data = new WxPayData();
            data.SetValue("return_code", code);
            data.SetValue("return_msg", msg);
            if (prepayId != null)
            {
                data.SetValue("appid", WxPayConfig.APPID);
                data.SetValue("mch_id", WxPayConfig.MCHID);
                data.SetValue("nonce_str", WxPayApi.GenerateNonceStr());
                data.SetValue("prepay_id", prepayId);
                data.SetValue("result_code", "SUCCESS");
                data.SetValue("err_code_des", "OK");
                data.SetValue("sign", data.MakeSignz());
            }
            Log.Info(this.GetType().ToString(), "Native notify reply : " + data.ToXml());
            page.Response.Write(data.ToXml());
            page.Response.End();
        }
    }
}

using System;
using System.Threading;

namespace SelraDex.Web.sytaren.jiaofeiguanli.lib
{
    /// <summary>
    /// 微信支付接口（v2，XML，MD5 签名）：统一下单、查单、刷卡支付、退款；服务商号与子商户号、随机串和签名在这里补上
    /// </summary>
    public class WxPayApi
    {
        private const string PayHost = "https://api.mch.weixin.qq.com";

        /// <summary>
        /// 统一下单：须有 out_trade_no、body、total_fee、trade_type；JSAPI 还须 openid 或 sub_openid，NATIVE 须 product_id
        /// </summary>
        public static WxPayData UnifiedOrder(WxPayData inputObj, int timeOut)
        {
            Require(inputObj, "统一下单", "out_trade_no", "body", "total_fee", "trade_type");
            string tradeType = inputObj.GetValue("trade_type").ToString();
            if (tradeType == "JSAPI" && !inputObj.IsSet("openid") && !inputObj.IsSet("sub_openid"))
            {
                throw new WxPayException("统一下单接口中，缺少必填参数openid！trade_type为JSAPI时，openid为必填参数！");
            }
            if (tradeType == "NATIVE" && !inputObj.IsSet("product_id"))
            {
                throw new WxPayException("统一下单接口中，缺少必填参数product_id！trade_type为NATIVE时，product_id为必填参数！");
            }
            if (!inputObj.IsSet("notify_url"))
            {
                inputObj.SetValue("notify_url", WxPayConfig.NOTIFY_URL);
            }
            inputObj.SetValue("spbill_create_ip", WxPayConfig.IP);
            return Call("/pay/unifiedorder", inputObj, false, timeOut);
        }

        /// <summary>
        /// 查单：按 transaction_id 或 out_trade_no
        /// </summary>
        public static WxPayData OrderQuery(WxPayData inputObj, int timeOut)
        {
            if (!inputObj.IsSet("out_trade_no") && !inputObj.IsSet("transaction_id"))
            {
                throw new WxPayException("订单查询接口中，out_trade_no、transaction_id至少填一个！");
            }
            return Call("/pay/orderquery", inputObj, false, timeOut);
        }

        /// <summary>
        /// 刷卡支付：须有 body、out_trade_no、total_fee、auth_code
        /// </summary>
        public static WxPayData Micropay(WxPayData inputObj, int timeOut)
        {
            Require(inputObj, "提交被扫支付API", "body", "out_trade_no", "total_fee", "auth_code");
            inputObj.SetValue("spbill_create_ip", WxPayConfig.IP);
            return Call("/pay/micropay", inputObj, false, timeOut);
        }

        /// <summary>
        /// 申请退款：须有 transaction_id 或 out_trade_no，及 out_refund_no、total_fee、refund_fee；带商户证书（若配置了）
        /// </summary>
        public static WxPayData Refund(WxPayData inputObj, int timeOut)
        {
            if (!inputObj.IsSet("out_trade_no") && !inputObj.IsSet("transaction_id"))
            {
                throw new WxPayException("退款申请接口中，out_trade_no、transaction_id至少填一个！");
            }
            Require(inputObj, "退款申请", "out_refund_no", "total_fee", "refund_fee");
            inputObj.SetValue("op_user_id", WxPayConfig.MCHID);
            return Call("/secapi/pay/refund", inputObj, true, timeOut);
        }

        /// <summary>
        /// 商户订单号：商户号 + 时间 + 3 位序号（随机起点），同一秒内的单号不重复
        /// </summary>
        public static string GenerateOutTradeNo()
        {
            return WxPayConfig.MCHID + DateTime.Now.ToString("yyyyMMddHHmmss") + ((Interlocked.Increment(ref sequence) & 0x7fffffff) % 1000).ToString("D3");
        }

        private static int sequence = new Random().Next(1000);

        /// <summary>
        /// 时间戳：自 1970-01-01 UTC 起的秒数
        /// </summary>
        public static string GenerateTimeStamp()
        {
            return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
        }

        public static string GenerateNonceStr()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static void Require(WxPayData inputObj, string api, params string[] keys)
        {
            foreach (string key in keys)
            {
                if (!inputObj.IsSet(key))
                {
                    throw new WxPayException(api + "接口中，缺少必填参数" + key + "！");
                }
            }
        }

        /// <summary>
        /// 补上商户号等、随机串与签名后 POST；应答成功（return_code SUCCESS）时验其签名
        /// </summary>
        private static WxPayData Call(string path, WxPayData inputObj, bool useCert, int timeOut)
        {
            inputObj.SetValue("appid", WxPayConfig.APPID);
            inputObj.SetValue("mch_id", WxPayConfig.MCHID);
            if (WxPayConfig.SUB_APPID != "")
            {
                inputObj.SetValue("sub_appid", WxPayConfig.SUB_APPID);
            }
            if (WxPayConfig.SUB_MCHID != "")
            {
                inputObj.SetValue("sub_mch_id", WxPayConfig.SUB_MCHID);
            }
            inputObj.SetValue("nonce_str", GenerateNonceStr());
            inputObj.SetValue("sign", inputObj.MakeSignz());
            string response = HttpService.Post(inputObj.ToXml(), PayHost + path, useCert, timeOut);
            WxPayData result = new WxPayData();
            result.FromXml(response);
            if (Convert.ToString(result.GetValue("return_code")) == "SUCCESS")
            {
                result.CheckSign();
            }
            return result;
        }
    }
}

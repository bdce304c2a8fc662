using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    public class NativePay
    {
        /**
	 * 生成直接支付url，支付url有效期为2小时,模式一
	 * @param productId 商品ID
	 * @return 模式一URL
	 */
        public string GetPrePayUrl(string productId)
        {
            Log.Info(this.GetType().ToString(), "Native pay mode 1 url is producing...");
            WxPayData data = new WxPayData();
            data.SetValue("mch_id", "YOUR_MCH_ID");//商户号
            data.SetValue("appid", "YOUR_APP_ID");//公众账号ID
            data.SetValue("time_stamp", WxPayApi.GenerateTimeStamp());//时间戳
            data.SetValue("nonce_str", WxPayApi.GenerateNonceStr());//随机字符串（随机字符串，不长于32位）
            data.SetValue("product_id", productId);//商品ID
            // MakeSignz runs after the other five values are set, so whatever it reads from data
            // is already present.
            data.SetValue("sign", data.MakeSignz());//签名
            // GetValues returns a SortedDictionary, so parameters appear in sorted key order.
            string str = ToUrlParams(data.GetValues());//转换为URL串
            string url = "weixin://wxpay/bizpayurl?" + str;
            Log.Info(this.GetType().ToString(), "Get native pay mode 1 url : " + url);
            return url;
        }

        /**
         * 生成直接支付url，支付url有效期为2小时,模式二
         * @param productId 商品ID
         * @returnm 模式二URL
         */
        public string GetPayUrl(string productId)
        {
            Log.Info(this.GetType().ToString(), "Native pay mode 2 url is producing...");
            WxPayData data = new WxPayData();
            data.SetValue("body", "test1");//商品描述，32字符以下
            data.SetValue("attach", "test2");//附加字符，127字符以下
            data.SetValue("out_trade_no", WxPayApi.GenerateOutTradeNo());//商户订单号
            data.SetValue("total_fee", 1);//订单总金额
            // Both times use local server time; the order window ends 10 minutes after time_start.
            data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));//交易起始时间
            data.SetValue("time_expire", DateTime.Now.AddMinutes(10).ToString("yyyyMMddHHmmss"));//交易结束时间
            data.SetValue("goods_tag", "jjj3");//商品标记
            data.SetValue("trade_type", "NATIVE");//交易类型
            data.SetValue("product_id", productId);//商品ID

            // Only code_url is read from the result.
            WxPayData result = WxPayApi.UnifiedOrder(data, 6);//调用统一下单接口
            string url = result.GetValue("code_url").ToString();//获得统一下单接口返回的二维码链接
            Log.Info(this.GetType().ToString(), "Get native pay mode 2 url : " + url);
            return url;
        }

        /**
         * 参数数组转换为url格式
         * @param map 参数名与参数值的映射表
         * @return URL字符串
         */
        private string ToUrlParams(SortedDictionary<string, object> map)
        {
            string buff = "";
            foreach (KeyValuePair<string, object> pair in map)
            {
                // Values go in through ToString with no URL encoding; e.g. {a:1, b:x} gives
                // a=1&b=x&.
                buff += pair.Key + "=" + pair.Value + "&";
            }
            // Trim removes the trailing &; an empty map yields "".
            buff = buff.Trim('&');
            return buff;
        }
    }
}

using System;
using System.Web.UI;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    /// <summary>
    /// 公众号支付（JSAPI）：统一下单，再给页面调起支付（WeixinJSBridge getBrandWCPayRequest）的参数
    /// </summary>
    public class JsApiPay
    {
        /// <summary>付款患者在医院公众号下的 openid</summary>
        public string openid { get; set; }

        /// <summary>金额（分）</summary>
        public int total_fee { get; set; }

        /// <summary>统一下单的应答</summary>
        public WxPayData unifiedOrderResult { get; set; }

        public JsApiPay(Page page)
        {
        }

        /// <summary>
        /// 统一下单。附加数据 attach = 卡号|姓名|wid|lx（lx 1 就诊卡充值，2 住院预交金），支付结果通知（ResultNotify）按它入账
        /// </summary>
        public WxPayData GetUnifiedOrderResult(string cardno, string cardname, string wid, string lx)
        {
            WxPayData data = new WxPayData();
            data.SetValue("body", lx == "2" ? "住院预交金" : "就诊卡充值");
            data.SetValue("attach", cardno + "|" + cardname + "|" + wid + "|" + lx);
            data.SetValue("out_trade_no", WxPayApi.GenerateOutTradeNo());
            data.SetValue("total_fee", total_fee);
            data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));
            data.SetValue("time_expire", DateTime.Now.AddMinutes(10).ToString("yyyyMMddHHmmss"));
            data.SetValue("trade_type", "JSAPI");
            data.SetValue(WxPayConfig.SUB_APPID == "" ? "openid" : "sub_openid", openid);
            WxPayData result = WxPayApi.UnifiedOrder(data, 6);
            if (!result.IsSet("appid") || !result.IsSet("prepay_id") || result.GetValue("prepay_id").ToString() == "")
            {
                Log.Error(this.GetType().ToString(), "UnifiedOrder response error : " + result.ToPrintStr());
                throw new WxPayException("UnifiedOrder response error!");
            }
            unifiedOrderResult = result;
            return result;
        }

        /// <summary>
        /// 调起支付的参数（JSON）：appId、timeStamp、nonceStr、package、signType、paySign
        /// </summary>
        public string GetJsApiParameters()
        {
            WxPayData jsApiParam = new WxPayData();
            jsApiParam.SetValue("appId", WxPayConfig.SUB_APPID == "" ? WxPayConfig.APPID : WxPayConfig.SUB_APPID);
            jsApiParam.SetValue("timeStamp", WxPayApi.GenerateTimeStamp());
            jsApiParam.SetValue("nonceStr", WxPayApi.GenerateNonceStr());
            jsApiParam.SetValue("package", "prepay_id=" + unifiedOrderResult.GetValue("prepay_id"));
            jsApiParam.SetValue("signType", "MD5");
            jsApiParam.SetValue("paySign", jsApiParam.MakeSignz());
            return jsApiParam.ToJson();
        }
    }
}

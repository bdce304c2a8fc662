using System;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    /// <summary>
    /// 申请退款
    /// </summary>
    public class Refund
    {
        /// <summary>
        /// 退 refund_fee（分）给订单（微信订单号 transaction_id 优先，否则商户订单号 out_trade_no；total_fee 为订单金额，分）。
        /// 返回应答的 key=value&lt;br&gt; 串：退款成功时 return_code、result_code 为 SUCCESS，return_msg 为 OK，并有 refund_id
        /// </summary>
        public static string Run(string transaction_id, string out_trade_no, string total_fee, string refund_fee)
        {
            WxPayData data = new WxPayData();
            if (!string.IsNullOrEmpty(transaction_id))
            {
                data.SetValue("transaction_id", transaction_id);
            }
            if (!string.IsNullOrEmpty(out_trade_no))
            {
                data.SetValue("out_trade_no", out_trade_no);
            }
            data.SetValue("total_fee", Convert.ToInt32(Convert.ToDecimal(total_fee)));
            data.SetValue("refund_fee", Convert.ToInt32(Convert.ToDecimal(refund_fee)));
            data.SetValue("out_refund_no", WxPayApi.GenerateOutTradeNo());
            WxPayData result = WxPayApi.Refund(data, 6);
            Log.Info("Refund", "Refund result : " + result.ToPrintStr());
            return result.ToPrintStr();
        }
    }
}

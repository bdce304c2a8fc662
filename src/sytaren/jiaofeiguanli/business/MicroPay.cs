using System;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    /// <summary>
    /// 刷卡支付：收银员扫顾客的付款码收款
    /// </summary>
    public class MicroPay
    {
        /// <summary>
        /// 用付款码 auth_code 收 total_fee（分）。返回应答的 key=value&lt;br&gt; 串，其中总有 out_trade_no、transaction_id、openid
        /// （顾客尚未付成时后两个为空），调用方据 result_code 判断，未成功时按 out_trade_no 用 Query 再查
        /// </summary>
        public static string Run(string body, string total_fee, string auth_code)
        {
            WxPayData data = new WxPayData();
            data.SetValue("auth_code", auth_code);
            data.SetValue("body", body);
            data.SetValue("total_fee", Convert.ToInt32(Convert.ToDecimal(total_fee)));
            data.SetValue("out_trade_no", WxPayApi.GenerateOutTradeNo());
            WxPayData result = WxPayApi.Micropay(data, 10);
            if (Convert.ToString(result.GetValue("return_code")) != "SUCCESS")
            {
                throw new WxPayException("Micropay API interface call failure, return_msg : " + result.GetValue("return_msg"));
            }
            foreach (string key in new[] { "out_trade_no", "transaction_id", "openid" })
            {
                if (!result.IsSet(key))
                {
                    result.SetValue(key, key == "out_trade_no" ? data.GetValue(key) : "");
                }
            }
            Log.Info("MicroPay", "Micropay result : " + result.ToPrintStr());
            return result.ToPrintStr();
        }

        /// <summary>
        /// 查单。state：1 已付款；2 顾客支付中或查询出错，应再查；0 未付成（未付、已关闭、已撤销、失败或订单不存在）
        /// </summary>
        public static WxPayData Query(string out_trade_no, out int state)
        {
            WxPayData data = new WxPayData();
            data.SetValue("out_trade_no", out_trade_no);
            WxPayData result = WxPayApi.OrderQuery(data, 6);
            if (Convert.ToString(result.GetValue("return_code")) == "SUCCESS" && Convert.ToString(result.GetValue("result_code")) == "SUCCESS")
            {
                string trade_state = Convert.ToString(result.GetValue("trade_state"));
                state = trade_state == "SUCCESS" ? 1 : trade_state == "USERPAYING" ? 2 : 0;
            }
            else
            {
                state = Convert.ToString(result.GetValue("err_code")) == "ORDERNOTEXIST" ? 0 : 2;
            }
            return result;
        }
    }
}

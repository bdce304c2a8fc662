using System;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    public class MicroPay
    {
        public static string Run(string body, string total_fee, string auth_code) { throw new NotImplementedException(); }
        public static WxPayData Query(string out_trade_no, out int succCode) { throw new NotImplementedException(); }
    }
}

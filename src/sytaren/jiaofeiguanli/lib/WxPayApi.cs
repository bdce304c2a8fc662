using System;

namespace SelraDex.Web.sytaren.jiaofeiguanli.lib
{
    public class WxPayApi
    {
        public static WxPayData OrderQuery(WxPayData inputObj, int timeOut) { throw new NotImplementedException(); }
        public static WxPayData UnifiedOrder(WxPayData inputObj, int timeOut) { throw new NotImplementedException(); }
        public static string GenerateOutTradeNo() { throw new NotImplementedException(); }
        public static string GenerateTimeStamp() { throw new NotImplementedException(); }
        public static string GenerateNonceStr() { throw new NotImplementedException(); }
    }
}

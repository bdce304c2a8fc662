using System;
using System.Web.UI;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    public class JsApiPay
    {
        public JsApiPay(Page page) { }
        public string openid { get; set; }
        public int total_fee { get; set; }
        public WxPayData GetUnifiedOrderResult(string a, string b, string c, string d) { throw new NotImplementedException(); }
        public string GetJsApiParameters() { throw new NotImplementedException(); }
    }
}

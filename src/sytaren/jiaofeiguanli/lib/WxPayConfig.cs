using System.Configuration;

namespace SelraDex.Web.sytaren.jiaofeiguanli.lib
{
    /// <summary>
    /// 微信支付配置（服务商模式：服务商的公众号与商户号下，医院为子商户），取自 web.config 的 appSettings
    /// </summary>
    public class WxPayConfig
    {
        /// <summary>服务商公众号 appid</summary>
        public static string APPID { get { return Setting("WxPayAppId"); } }
        /// <summary>服务商商户号</summary>
        public static string MCHID { get { return Setting("WxPayMchId"); } }
        /// <summary>医院公众号 appid（子商户公众号，患者的 openid 在其下，即 sub_openid）</summary>
        public static string SUB_APPID { get { return Setting("WxPaySubAppId"); } }
        /// <summary>医院的子商户号</summary>
        public static string SUB_MCHID { get { return Setting("WxPaySubMchId"); } }
        /// <summary>商户支付密钥，签名用</summary>
        public static string KEY { get { return Setting("WxPayKey"); } }
        /// <summary>支付结果通知地址</summary>
        public static string NOTIFY_URL { get { return Setting("WxPayNotifyUrl"); } }
        /// <summary>调用支付接口的机器 IP</summary>
        public static string IP { get { return Setting("WxPayIp"); } }
        /// <summary>退款用的商户证书（相对站点根目录或绝对路径）与其密码；为空时不带证书</summary>
        public static string SSLCERT_PATH { get { return Setting("WxPaySslCertPath"); } }
        public static string SSLCERT_PASSWORD { get { return Setting("WxPaySslCertPassword"); } }

        private static string Setting(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? "";
        }
    }
}

using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Newtonsoft.Json;

namespace SelraDex.Web.sytaren.jiaofeiguanli.lib
{
    /// <summary>
    /// 微信支付的一组参数（按参数名的 ASCII 顺序），与 XML、签名、JSON 互转
    /// </summary>
    public class WxPayData
    {
        private SortedDictionary<string, object> m_values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public void SetValue(string key, object value)
        {
            m_values[key] = value;
        }

        public object GetValue(string key)
        {
            object o;
            m_values.TryGetValue(key, out o);
            return o;
        }

        public bool IsSet(string key)
        {
            return GetValue(key) != null;
        }

        public SortedDictionary<string, object> GetValues()
        {
            return m_values;
        }

        /// <summary>
        /// 转为微信支付的 XML：字符串放在 CDATA 里，数字直接写
        /// </summary>
        public string ToXml()
        {
            if (m_values.Count == 0)
            {
                throw new WxPayException("WxPayData数据为空!");
            }
            StringBuilder xml = new StringBuilder("<xml>");
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Value == null)
                {
                    throw new WxPayException("WxPayData内部含有值为null的字段：" + pair.Key);
                }
                xml.Append(pair.Value is string ? string.Format("<{0}><![CDATA[{1}]]></{0}>", pair.Key, pair.Value) : string.Format("<{0}>{1}</{0}>", pair.Key, pair.Value));
            }
            return xml.Append("</xml>").ToString();
        }

        /// <summary>
        /// 读入微信支付的 XML（不验签名，验签用 CheckSign）
        /// </summary>
        public SortedDictionary<string, object> FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                throw new WxPayException("将空的xml串转换为WxPayData不合法!");
            }
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            m_values.Clear();
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement)
                {
                    m_values[node.Name] = node.InnerText;
                }
            }
            return m_values;
        }

        /// <summary>
        /// 签名串：非空参数（sign 除外）按参数名排序，以 key=value 用 &amp; 连接
        /// </summary>
        public string ToUrl()
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Key != "sign" && pair.Value != null && pair.Value.ToString() != "")
                {
                    pairs.Add(pair.Key + "=" + pair.Value);
                }
            }
            return string.Join("&", pairs);
        }

        /// <summary>
        /// MD5 签名：签名串加 &amp;key=商户密钥，取 MD5 的大写十六进制
        /// </summary>
        public string MakeSignz()
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(ToUrl() + "&key=" + WxPayConfig.KEY));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        /// <summary>
        /// 验签名：没有签名或签名不对时抛 WxPayException
        /// </summary>
        public bool CheckSign()
        {
            if (!IsSet("sign") || GetValue("sign").ToString() == "")
            {
                throw new WxPayException("WxPayData签名不存在!");
            }
            if (GetValue("sign").ToString() != MakeSignz())
            {
                throw new WxPayException("WxPayData签名验证错误!");
            }
            return true;
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(m_values);
        }

        /// <summary>
        /// 在页面上显示：每个参数一行 key=value&lt;br&gt;
        /// </summary>
        public string ToPrintStr()
        {
            StringBuilder str = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                str.Append(pair.Key + "=" + pair.Value + "<br>");
            }
            return str.ToString();
        }
    }
}

using System;
using System.Collections.Generic;

namespace SelraDex.Web.sytaren.jiaofeiguanli.lib
{
    public class WxPayData
    {
        public void SetValue(string key, object value) { throw new NotImplementedException(); }
        public object GetValue(string key) { throw new NotImplementedException(); }
        public bool IsSet(string key) { throw new NotImplementedException(); }
        public SortedDictionary<string, object> GetValues() { throw new NotImplementedException(); }
        public string MakeSignz() { throw new NotImplementedException(); }
        public string ToXml() { throw new NotImplementedException(); }
        public string ToPrintStr() { throw new NotImplementedException(); }
    }
}

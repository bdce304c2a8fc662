using System;
using System.Web.UI;

namespace SelraDex.Web.sytaren.jiaofeiguanli.lib
{
    public class Notify
    {
        public Page page { get; set; }
        public Notify(Page page) { this.page = page; }
        public WxPayData GetNotifyData() { throw new NotImplementedException(); }
        public virtual void ProcessNotify() { throw new NotImplementedException(); }
    }
}

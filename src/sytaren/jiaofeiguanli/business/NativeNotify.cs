using System;
using System.Web.UI;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    public class NativeNotify : Notify
    {
        public NativeNotify(Page page) : base(page) { }
        public override void ProcessNotify() { throw new NotImplementedException(); }
    }
}

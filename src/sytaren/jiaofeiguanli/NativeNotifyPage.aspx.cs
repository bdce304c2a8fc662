/*
 * On every request the page passes itself to a new NativeNotify and calls ProcessNotify once, so
 * any handling of the callback happens inside that object, not in this page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Web.sytaren.jiaofeiguanli.business;

namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    /// <summary>
    /// 扫码支付模式一回调处理页面
    /// </summary>
    public partial class NativeNotifyPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            NativeNotify notify = new NativeNotify(this);
            notify.ProcessNotify();
        }
    }
}

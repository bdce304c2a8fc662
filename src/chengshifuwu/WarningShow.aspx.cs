/*
 * Reads the Msg query-string value into a public field after the WeChat-only check, just as
 * MessageShow does.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.Web.weixin;

namespace SelraDex.Web.chengshifuwu
{
    public partial class WarningShow : WeiXinPage
    {
        /// <summary>
        /// Holds the Msg value that other pages put in the URL when they redirect here.
        /// </summary>
        public string Msg = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            // Read on every request, so the value always follows the URL.
            Msg = MyCommFun.QueryString("Msg");
        }
    }
}

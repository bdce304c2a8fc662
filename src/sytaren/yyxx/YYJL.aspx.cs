/*
 * Runs only the WeiXinPage base class's OnlyWeiXinLook check when the page loads; no other
 * server-side logic is defined here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YYJL : SelraDex.Web.weixin.WeiXinPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
        }
    }
}

/*
 * Runs only the OnlyWeiXinLook call on each load; the page has no other server-side logic.
 */
using SelraDex.Web.weixin;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraDex.WeiXinComm;

namespace SelraDex.Web.chengshifuwu
{
    public class wxtfshuoming : WeiXinPage
    {
        protected HtmlForm form1;
     
        protected void Page_Load(object sender, EventArgs e)
        {
            this.OnlyWeiXinLook();
        }  
    }
}

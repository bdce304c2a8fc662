/*
 * Serves its markup without data: every request, postback or not, only calls the inherited
 * OnlyWeiXinLook, and the page has no fields or handlers.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;//引用加密空间
using System.Text;//编码空间
using LitJson;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.yyxx
{
    public partial class YYXZ : SelraDex.Web.weixin.WeiXinPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
        }
    }
}

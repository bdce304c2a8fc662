/*
 * Error page for the WeChat client: after OnlyWeiXinLook, it stores the Msg query-string value in
 * the public Msg field, which is empty by default.
 */
using System;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.BLL;
using Senparc.Weixin.MP;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SelraDex.Web.chengshifuwu
{
    public partial class ErrorShow : SelraDex.Web.weixin.WeiXinPage
    {
        public string Msg = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            Msg = MyCommFun.QueryString("Msg");
        }


    }
}

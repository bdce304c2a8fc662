using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;


namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    public class Wechat_Ticket
    {
        /// <summary>
        /// 错误标识 不为空才有效
        /// </summary>
        public string errcode { get; set; }
        /// <summary>
        /// 错误标识 不为空才有效
        /// </summary>
        public string errmsg { get; set; }
        /// <summary>
        /// 返回的ticket
        /// </summary>
        public string ticket { get; set; }
        /// <summary>
        /// 有效时间
        /// </summary>
        public string expires_in { get; set; }
    }    

}

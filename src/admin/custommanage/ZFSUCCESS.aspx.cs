/*
 * Fills public string fields from the query string for a payment result page. Card number, name,
 * phone and amount are copied as given, and the entertype value picks a heading text and a
 * back-link anchor that point to one of three list pages.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraDex.Common;

namespace SelraDex.Web.admin.custommanage
{
    public class ZFSUCCESS : System.Web.UI.Page
    {
        protected HtmlForm formkeyword;

        //卡号
        public string HtmCardno = "";

        //姓名
        public string HtmCardname = "";

        //联系电话
        public string Htmlxdh = "";

        //充值金额
        public string Htmczje = "";

        //支付类型
        public string HtmZflx = "";

        //返回按钮
        public string HtmBtn = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            HtmCardno = MyCommFun.QueryString("cardno");
            HtmCardname = MyCommFun.QueryString("cardname");
            Htmlxdh = MyCommFun.QueryString("lxdh");
            Htmczje = MyCommFun.QueryString("czje");
            // Only entertype 7, 8 and 10 are recognised, and a missing or other value leaves
            // HtmZflx and HtmBtn as empty strings. For example, entertype=8 gives the inpatient
            // payment heading and raw anchor HTML linking back to zhuyuanchongzhilist.aspx.
            if (MyCommFun.QueryString("entertype") == "7" )
            {
                HtmZflx = "就诊卡充值付款信息";
                HtmBtn = "<a class=\"button right\" href=\"jiuzhenkachongzhilist.aspx\" >返回...</a>";
            }
            else if (MyCommFun.QueryString("entertype") == "8")
            {
                HtmZflx = "住院费用付款信息";
                HtmBtn = "<a class=\"button right\" href=\"zhuyuanchongzhilist.aspx\" >返回...</a>";
            }
            else if (MyCommFun.QueryString("entertype") == "10")
            {
                HtmZflx = "微信付款信息";
                HtmBtn = "<a class=\"button right\" href=\"weixinjiaofeilist.aspx\" >返回...</a>";
            }
        }
    }
}

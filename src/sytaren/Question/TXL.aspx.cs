/*
 * Builds a mobile contact page for the account given by the "wid" query value. On first load it
 * reads YY_KSLXFS for that account and turns each row into a list item whose data-href is a tel:
 * link to the department phone. If there are no rows, it shows one placeholder item. It also fills
 * BottomMenu with four navigation links. The markup is kept in public string fields for the page
 * to print.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.Question
{
    public partial class TXL : System.Web.UI.Page
    {
        public string openid = "";
        public int wid = 0;
        public string InfoList = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            wid = MyCommFun.RequestInt("wid");
            if (!IsPostBack)
            {
                // Later SQL and links read wid back from this hidden field rather than from the
                // int field.
                hidwid.Value = wid.ToString();
                string strsql = "SELECT     id, wid, ksname, kstel, istel FROM YY_KSLXFS where wid=" + hidwid.Value.ToString();
                DataTable dtt = DbHelperSQL.Query(strsql).Tables[0];
                if (dtt.Rows.Count > 0)
                {
                    for (int j = 0; j < dtt.Rows.Count; j++)
                    {
                        // One item per row: kstel goes into the tel: link and ksname is the
                        // visible text, both inserted as stored.
                        InfoList = InfoList + " <li class=\"ui-border-t\" data-href=\"tel:" + dtt.Rows[j]["kstel"].ToString() + "\"><font color=\"#63B8FF\">" + dtt.Rows[j]["ksname"].ToString() + "</font></li>";
                    
                    }
                }
                else
                {
                    InfoList = InfoList + "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">尚未添加任何联系方式</font></li>";
                
                
                }


                // The openid in this link comes from the hidopenid hidden field, while the booking
                // link below uses the openid field.
                BottomMenu = BottomMenu + "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString() + "'\">免费咨询</span></li>";

                BottomMenu = BottomMenu + "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + hidwid.Value.ToString() + "\">立即通话</a></li>";


                BottomMenu = BottomMenu + "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + openid + "\">手机预约</a></li>";
                BottomMenu = BottomMenu + "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }


        }

        BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
    }
}

/*
 * Builds an HTML snippet of two buttons, a phone link and a link to a detail page, into the public
 * aInfo field. On first load only, Page_Load reads wid from the request and, when it is nonzero,
 * calls BindData. BindData looks up shop record 1 and fills aInfo only when that record exists, so
 * aInfo can stay empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;

namespace SelraDex.Web.sytaren
{
    public partial class detailAddrYN : System.Web.UI.Page
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.ImageMap ImageMap1;

        /// <summary>
        /// Empty until BindData finds the shop record.
        /// </summary>
        public string aInfo = "";
        protected void Page_Load(object sender, EventArgs e)
        {


            if (!IsPostBack)
            {


                int wid = MyCommFun.RequestInt("wid");

                // A wid of 0 ends the load here, leaving aInfo empty.
                if (wid == 0)
                {
                    return;

                }

                else
                {

                    // The shop id is fixed at 1, and BindData does not use wid for the lookup.
                    BindData(wid, 1);
                }


            }
        }

        protected void BindData(int wid, int shopid)
        {




            SelraDex.BLL.wx_lbs_shopInfo bll = new SelraDex.BLL.wx_lbs_shopInfo();


            SelraDex.Model.wx_lbs_shopInfo model = bll.GetModel(shopid);
            string openid = MyCommFun.RequestOpenid();

            // When no record is found, this branch does nothing and aInfo keeps its empty value.
            if (model == null)
            {


            }
            else
            {



                aInfo = "<a data-role=\"button\" href=\"tel:000-0000000\">拨打电话</a>" + br();
                aInfo += br();
                aInfo += " <a data-role=\"button\" href=\"yuanneidaohang.html\" data-ajax=\"false\" rel=\"external\"\">查看详细</a>";

            }

        }
        /// <summary>
        /// Returns CR and LF, a line break in the HTML source text rather than an HTML br tag, so
        /// the buttons are not visually separated by it.
        /// </summary>
        public string br()
        {
            return "\r\n";
        }
    }
}

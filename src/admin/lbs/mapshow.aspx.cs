/*
 * Reads the wid query value, loads the LBS shop record for that account through GetModelwid, and
 * writes its xPoint and yPoint into the hidden inputs HidX and HidY.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraDex.BLL;
using SelraDex.Common;


namespace SelraDex.Web.admin.lbs
{
    public partial class mapshow : System.Web.UI.Page
    {
        private wx_lbs_shopInfo lbsBll = new wx_lbs_shopInfo();

        protected void Page_Load(object sender, EventArgs e)
        {
            //账号
            int id= Convert.ToInt32(Request.QueryString["wid"].ToString());
            SelraDex.Model.wx_lbs_shopInfo ubll = new SelraDex.Model.wx_lbs_shopInfo();
            ubll = lbsBll.GetModelwid(id);
            HidX.Value = ubll.xPoint.ToString();
            HidY.Value = ubll.yPoint.ToString();
        }
    }
}

/*
 * Defines a page class whose load handler is empty, so its code-behind adds no behavior of its
 * own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace SelraDex.Web.IHospital.OnlinePay
{
    public partial class MZCFDEAL : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}

/*
 * Code-behind for a page that declares one form and does nothing on load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.DBUtility;
using SelraDex.Common;
using System.Security.Cryptography;
using SelraDex.Model;
using SelraDex.Templates;

namespace SelraDex.Web
{
    public class bottompart : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}

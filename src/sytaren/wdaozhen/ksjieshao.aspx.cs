/*
 * Serves a page whose Page_Load does nothing, so the response comes from its markup alone.
 */
using SelraDex.BLL;
using SelraDex.Common;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SelraDex.Web.sytaren.wdaozhen
{
    public partial class ksjieshao : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           

        }
    }
}

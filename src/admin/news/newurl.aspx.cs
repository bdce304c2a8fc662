/*
 * Shows the contents column of the wx_News row chosen by the id query value in lblreply.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.DBUtility;
namespace SelraDex.Web.admin.news
{
    public partial class newurl : System.Web.UI.Page
    {
        protected string id = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            id = Request.QueryString["id"].ToString();
            int newsId;
            // A non-numeric id leaves newsId at 0, so only a row with id 0 could match; when
            // nothing matches, the label stays unchanged.
            int.TryParse(id, out newsId);
            System.Data.DataTable dt = DbHelperSQL.Query("select * from wx_News where id=" + newsId).Tables[0];
            if (dt.Rows.Count > 0)
            {
                lblreply.Text = dt.Rows[0]["contents"].ToString();
            }
        }
    }
}

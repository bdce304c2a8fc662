/*
 * Admin page that checks the view permission on first load and then fills a GridView with the
 * first table returned by YY_KSPBB.GetkspbbList. The id, keshiid and keywords query values are
 * read on every request, but RptBind does not use them, so the grid always shows the full list.
 * The delete handler has an empty body.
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
using SelraDex.Model;
using SelraDex.BLL;
namespace SelraDex.Web.admin.yymanage
{
    public class zhuanjiapblist : SelraDex.Web.UI.ManagePage
    {
        protected int id;
        protected int totalCount;
        protected int page;
        protected int pageSize;

        protected int keshi_id;
        protected string keywords = string.Empty;

        protected HtmlForm form1;
        protected GridView GridView1;
        protected LinkButton btnDelete;

        protected void Page_Load(object sender, EventArgs e)
        {

            id = MXRequest.GetQueryInt("id");
            keshi_id = MXRequest.GetQueryInt("keshiid");
            keywords = MXRequest.GetQueryString("keywords");
            
            // Binding runs only on first load, and postbacks keep the grid from view state.
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_zhuanjiapaiban", MXEnums.ActionEnum.View.ToString());
                RptBind();
            }
        }
        //绑定数据

        private void RptBind()
        {
           SelraDex.Model.wx_userweixin wximodel = GetWeiXinCode();

           SelraDex.BLL.YY_KSPBB bll = new SelraDex.BLL.YY_KSPBB();
           // Only the first table of the returned DataSet is bound.
           DataTable dt = bll.GetkspbbList().Tables[0];
           GridView1.DataSource = dt;
           GridView1.DataBind();
        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {
        }
    }
}

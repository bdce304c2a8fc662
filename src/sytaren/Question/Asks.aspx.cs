/*
 * Lets a WeChat user submit a question. Page_Load reads wid, openid and nickname from the query
 * string on every request, postbacks included, so the insert uses the current request's values.
 * When both are present, the first load fills the question-type list from YY_KSGL and builds the
 * bottom menu. btnPost_OnClick stores the trimmed question in wx_Question marked '未回复' and reports
 * the outcome with an alert script.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.DBUtility;
using System.Data;
using SelraDex.Common;
using SelraDex.Model;

namespace SelraDex.Web.sytaren.Question
{
    public partial class Asks : weixin.WeiXinPage
    {
        SelraDex.BLL.wx_userweixin bll = new BLL.wx_userweixin();
        protected string openid = "";
        protected int wid = 0;
        protected string nickname = "";
        public string BottomMenu = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            nickname = Server.UrlDecode(Request.QueryString["nickname"]);
            // A missing openid or a wid of 0 only sets the hidden status fields for the page
            // script, and the question-type list is not bound.
            if (openid == "" || wid == 0)
            {
                hidStatus.Value = "-1";
                hidErrInfo.Value = "参数错误";

            }
            else if (!IsPostBack)
            {
                // Each item's value is the YY_KSGL id, and btnPost stores that value as
                // questiontype; ksmc is only the displayed text.
                string str = "select id,ksmc from YY_KSGL";
                DataTable dt_sex = DbHelperSQL.Query(str).Tables[0];
                cmbWTLX.Items.Clear();
                cmbWTLX.DataSource = dt_sex;
                cmbWTLX.DataTextField = "ksmc";
                cmbWTLX.DataValueField = "id";
                cmbWTLX.DataBind();
                this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&wid=" + wid + "'\">免费咨询</span></li>";
                this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                this.BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }
        /// <summary>
        /// 保存咨询信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            // Whitespace-only input is rejected, and the stored question uses the same trimmed
            // text.
            if (txtWTNR.Text.Trim() != "")
            {

                // Each string value passes through SqlText and wid is an int. createdate is
                // DateTime.Now formatted with the server's current culture.
                int num = DbHelperSQL.ExecuteSql("INSERT INTO [wx_Question]([wid],[openid],[nickname],[questiontype],[question],[createdate],[isreply]) " +
                                                     "VALUES(" + wid + ",'" + SqlText(openid) + "','" + SqlText(nickname) + "','" + SqlText(cmbWTLX.SelectedValue.ToString()) + "','" + SqlText(txtWTNR.Text.Trim()) + "','" + DateTime.Now.ToString() + "','未回复')");
                // The ExecuteSql result is read as an affected-row count, so any value above 0
                // counts as a successful insert.
                if (num > 0)
                {
                    Response.Write("<script language='javascript' defer>alert('提交成功！');</script>");
                    // The text is cleared only on success, so a failed submission keeps the user's
                    // text for another try.
                    txtWTNR.Text = "";
                }
                else
                {
                    Response.Write("<script language='javascript' defer>alert('提交失败！请重试！');</script>");
                }
            }
            else
            {
                Response.Write("<script language='javascript' defer>alert('提交内容不能为空！');</script>");
            }
        }
        /// <summary>
        /// Only the question text is cleared; the selected question type stays as it was.
        /// </summary>
        protected void btnReset_OnClick(object sender, EventArgs e)
        {
            txtWTNR.Text = "";
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside its quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null comes back null and concatenates as nothing, giving ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}

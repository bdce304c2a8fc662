using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Web.sytaren.yyxx
{
    /// <summary>
    /// 预约选卡：列出本人绑定的就诊卡，选中后转到 YYQR 确认预约（号源 pbmxid、医生 yscode、号序 ghhx、科室 ksdm 随之带上）；未注册转注册页
    /// </summary>
    public partial class CardsSel : SelraDex.Web.weixin.WeiXinPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        public string openid = "";
        public int wid = 0;
        public string InfoList = "";
        public string BottomMenu = "";
        private SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            if (openid == "")
            {
                SelraDex.Model.wx_userweixin model = bll.GetModel(wid);
                openid = model == null ? "" : MyCommFun.GetOpenId(model.AppId, model.AppSecret);
            }
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
                return;
            }
            if (!bllYYMain.Exists(openid))
            {
                Response.Redirect("../grzx/Register.aspx?openid=" + UrlParam(openid) + "&wid=" + wid);
            }
            string slot = "&pbmxid=" + UrlParam(MyCommFun.QueryString("pbmxid")) + "&yscode=" + UrlParam(MyCommFun.QueryString("yscode"))
                + "&ghhx=" + UrlParam(MyCommFun.QueryString("ghhx")) + "&ksdm=" + UrlParam(MyCommFun.QueryString("ksdm"));
            DataTable dt = DbHelperSQL.Query("SELECT UD.id,UD.cardtype,UD.cardno,UD.cardname FROM YY_UserDetail AS UD,YY_UserMain AS UM"
                + " WHERE UM.id=UD.mainid AND UD.isdel='0' AND UM.isguanzhu='1' AND UM.openid=@openid and UD.cardtype!='住院号'", new SqlParameter("@openid", openid)).Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                InfoList += "<li data-href=\"YYQR.aspx?id=" + row["id"] + "&openid=" + UrlParam(openid) + "&wid=" + wid + slot + "\">[" + HttpUtility.HtmlEncode(row["cardtype"].ToString()) + "]"
                    + HttpUtility.HtmlEncode(row["cardno"].ToString()) + " " + HttpUtility.HtmlEncode(row["cardname"].ToString()) + "</li>";
            }
            InfoList += "<li data-href=\"" + GetBindCardsUrl() + "\">[添加新的就诊卡]</li>";
            BottomMenu += "<li><a href=\"../Question/skipPage.aspx?openid=" + UrlParam(openid) + "&wid=" + wid + "\">免费咨询</a></li>";
            BottomMenu += "<li><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
            BottomMenu += "<li><a href=\"YYKSSEAR.aspx?wid=" + wid + "&openid=" + UrlParam(openid) + "\">手机预约</a></li>";
        }

        private static string UrlParam(string value)
        {
            return HttpUtility.UrlEncode(value ?? "");
        }
    }
}

/*
 * Lets a WeChat user view and cancel one booked appointment slot. Page_Load reads the query
 * values, and GetYYInfo loads the schedule row and the matching patient on every request. Because
 * of this, the fields btnPost_OnClick relies on are filled again on postback. Cancelling sets the
 * booking record to status 3, lowers the slot's used count, sends a template message through Send
 * and PostUrl, and then redirects to a message page. btnReset steps the browser back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using SelraDex.DBUtility;
using SelraDex.Common;
using SelraDex.WeiXinComm;
using SelraDex.BLL;
using System.IO;
using SelraDex.Model;
namespace SelraDex.Web.sytaren.yyxx
{
    public class DLYYJLSELDetail : weixin.WeiXinPage
    {
        protected HtmlForm form1;
        protected Button btnReset;
        protected Button btnPost;

        public string openid = "";
        public int wid = 0;
        /// <summary>
        /// Id of the YY_YYXXB schedule row. The same value is matched against yyxxid in YY_YYJLB.
        /// </summary>
        public string pbmxid = "";
        public string yscode = "";
        /// <summary>
        /// Id of the YY_UserDetail patient row.
        /// </summary>
        public string id = "";
        public string ghhx = "";
        public string ksdm = "";
        public string zxrq = "";
        public string keshimc = "";
        public string ysname = "";
        public string yszhicheng = "";
        public string feiyong = "";
        public string guahaoshiduan = "";
        public string guahaoname = "";
        public string shenfenzheng = "";
        public string BottomMenu = "";
        public string yyxh = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            pbmxid = MyCommFun.QueryString("pbmxid");
            yscode = MyCommFun.QueryString("yscode");
            id = MyCommFun.QueryString("id");
            ghhx = MyCommFun.QueryString("ghhx");
            ksdm = MyCommFun.QueryString("ksdm");
            yyxh = MyCommFun.QueryString("xh");
            // Runs outside the IsPostBack check, because the cancel handler needs shenfenzheng,
            // guahaoshiduan and the display fields, and those are not kept between requests.
            GetYYInfo();
            if (!IsPostBack)
            {
                // The openid is URL-encoded for the link. It is then JavaScript-string and
                // HTML-attribute encoded where it sits inside an onclick handler, and only
                // attribute encoded inside the plain href.
                string urlOpenid = HttpUtility.UrlEncode(openid);
                BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(urlOpenid)) + "&wid=" + wid + "'\">免费咨询</span></li>";
                BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.HtmlAttributeEncode(urlOpenid) + "\">手机预约</a></li>";
                BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        protected void GetYYInfo()
        {
            // Subqueries pull the department name, doctor name, fee and shift name. The title code
            // maps 1, 2 and 3 to labels and anything else to an unknown label. An empty remark
            // becomes '0', so syhys is hys minus remark. For example, 20 slots with remark 5 gives
            // 15.
            string strSql = @"   SELECT  id, ksid, (select ksmc from YY_KSGL where id=ksid) as ksmc, riqi, ysid,(select zjname from YY_Person WHERE id=ysid) as zjname,( select case zhicheng when '1' then '主任医师'  when '2' then '副主任医生'  when '3' then '普通医生' else '未知' end as 'zhicheng' from YY_Person where id=ysid) as 'zhicheng', ( select remark from YY_Person where id=ysid) as 'feiyong',shijian, bcmc,(select BANCINAME from YY_BANCI where BANCIID=bcmc) as banciname, hys,case remark when '' then '0' else remark end as 'remark',CAST(hys as int)-CAST(remark as int) as 'syhys', add_time, add_id
 FROM  YY_YYXXB WHERE id=@pbmxid";
            DataTable dt = DbHelperSQL.Query(strSql, new SqlParameter("@pbmxid", pbmxid)).Tables[0];
            if (dt.Rows.Count > 0)
            {
                zxrq = dt.Rows[0]["shijian"].ToString();
                keshimc = dt.Rows[0]["ksmc"].ToString();
                ysname = dt.Rows[0]["zjname"].ToString();
                yszhicheng = dt.Rows[0]["zhicheng"].ToString();
                // A present fee is rounded to two decimals with the default to-even rounding. For
                // example, "12.345" shows as 12.34元 and "15" shows as 15元.
                if (!string.IsNullOrEmpty(dt.Rows[0]["feiyong"].ToString()))
                {
                    string cost = dt.Rows[0]["feiyong"].ToString();
                    feiyong = Decimal.Round(decimal.Parse(cost), 2) + "元";
                }
                else
                {
                    feiyong = " 以实际费用为准";
                }
                guahaoshiduan = dt.Rows[0]["banciname"].ToString();
                // The patient row is found only if its mainid belongs to a YY_UserMain row with
                // this openid. Otherwise guahaoname and shenfenzheng stay empty.
                string sqlstr = @"SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel
FROM    YY_UserDetail WHERE id=@id AND mainid IN (SELECT id FROM YY_UserMain WHERE openid=@openid)";
                DataTable dt1 = DbHelperSQL.Query(sqlstr, new SqlParameter("@id", id), new SqlParameter("@openid", openid)).Tables[0];
                if (dt1.Rows.Count > 0)
                {
                    guahaoname = dt1.Rows[0]["cardname"].ToString();
                    shenfenzheng = dt1.Rows[0]["cardno"].ToString();
                }

            }
        }

        private SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            // Only a booking still in status '0' changes. If the booking is already cancelled or
            // no row matches, nothing further happens and there is no redirect.
            string retStr = "update  YY_YYJLB set yystatus='3' where yyxxid=@pbmxid and cardno=@cardno and yyshijian=@yyshijian and yystatus='0' ";
            if (DbHelperSQL.ExecuteSql(retStr, new SqlParameter("@pbmxid", pbmxid), new SqlParameter("@cardno", shenfenzheng), new SqlParameter("@yyshijian", guahaoshiduan)) > 0)
            {
                // Decrementing remark lowers the used count, which raises syhys by one.
                string gengxin = "update  YY_YYXXB set remark=CAST(remark as int)-1 where id=@pbmxid";
                if (DbHelperSQL.ExecuteSql(gengxin, new SqlParameter("@pbmxid", pbmxid)) > 0)
                {
                    string paixu = "1";
                    string sqlqueue = "";
                    WeiXinCRMComm wei = new WeiXinCRMComm();
                    string er = "";
                    // The access token is looked up per wid. Any error text goes to er and is not
                    // checked here.
                    string cod = wei.getAccessToken(wid, out er);
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append("{\"touser\":\"" + openid + "\",");
                    sb.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                    sb.Append("\"url\":\"\",");
                    sb.Append("\"topcolor\":\"#FF0000\",");
                    sb.Append("\"data\":{");
                    sb.Append("\"first\":{\"value\":\"您好，您预约的号源已经成功取消。取消号源信息如下：\",\"color\":\"#173177\"},");
                    sb.Append("\"keynote1\":{\"value\":\"" + guahaoname + "\",\"color\":\"#173177\"},");
                    sb.Append("\"keynote2\":{\"value\":\"" + guahaoshiduan + "\",\"color\":\"#173177\"},");
                    sb.Append("\"keynote3\":{\"value\":\"" + ysname + "\",\"color\":\"#173177\"},");
                    sb.Append("\"keynote4\":{\"value\":\"示例医疗机构\",\"color\":\"#173177\"},");
                    sb.Append("\"remark\":{\"value\":\"就诊科室：" + keshimc + "\",\"color\":\"#173177\"}}}");
                    string postData = sb.ToString();
                    // The reply from the message service is not examined, so the redirect happens
                    // whether or not the message was delivered.
                    var result = Send(cod, postData);
                    string url = "../../chengshifuwu/MessageShow.aspx?Msg=预约取消成功!";
                    Response.Redirect(url);
                }
            }
        }

        public static string Send(string access_token, string postData)
        {
            // Places the access token in the query string of the WeChat template message endpoint
            // and posts the body unchanged.
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}",
                access_token), postData);
        }
        /// <summary>
        /// 执行POST发送请求
        /// </summary>
        public static string PostUrl(string url, string postData)
        {

            // ContentLength is set from the UTF-8 byte count rather than the string length,
            // because the body contains multi-byte Chinese text.
            var data = Encoding.UTF8.GetBytes(postData);
            var request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
            System.Net.CookieContainer cc = new System.Net.CookieContainer();
            request.CookieContainer = cc;
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = data.Length;
            var stream = request.GetRequestStream();
            stream.Write(data, 0, data.Length);
            // The request stream must be closed before GetResponse is called, otherwise the
            // request is not sent.
            stream.Close();

            var response = request.GetResponse() as System.Net.HttpWebResponse;
            var stream1
                = response.GetResponseStream();
            var recieveStream = new StreamReader(stream1, Encoding.UTF8);
            // Reads the whole reply as UTF-8 and returns it as text.
            string content = recieveStream.ReadToEnd();
            response.Close();
            return content;
        }

        protected void btnReset_OnClick(object sender, EventArgs e)
        {
            // The postback that ran this handler is itself a history entry, so going back two
            // entries lands on the page before this one. Response.End stops any further page
            // output.
            Response.Write("<script>history.go(-2);</script>");
            Response.End();
        }
    }
}

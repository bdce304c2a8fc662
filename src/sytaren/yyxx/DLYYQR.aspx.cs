/*
 * Shows one bookable slot together with the chosen card and books it when the confirm button is
 * pressed. Page_Load runs on every request, postbacks included, so the slot fields and the card's
 * number, name and phone are reloaded from the query string before btnPost_OnClick reads them, and
 * the handler depends on that order. Confirming runs three checks in turn, stops at the first that
 * fails and redirects to the warning page with its message. On success the increased count becomes
 * the queue number, the booking row is written, a template message built by Booked is sent, and
 * the browser goes to the message page.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.WeiXinComm;

namespace SelraDex.Web.sytaren.yyxx
{
    /// <summary>
    /// 本站排班的预约确认：号源 pbmxid（YY_YYXXB.id）用卡 id（YY_UserDetail.id）预约，记入 YY_YYJLB（yystatus 0，yyshijian 为班次名，yyxh 为号序）
    /// 并给号源的已约数 remark 加一；DLYYJLSELDetail 取消时反过来做
    /// </summary>
    public class DLYYQR : SelraDex.Web.weixin.WeiXinPage
    {
        protected HtmlForm form1;
        protected Button btnReset;
        protected Button btnPost;
        public string openid = "";
        public int wid = 0;
        public string pbmxid = "";
        public string id = "";
        public string zxrq = "";
        public string keshimc = "";
        public string ysname = "";
        public string yszhicheng = "";
        public string feiyong = "";
        public string guahaoshiduan = "";
        public string guahaoname = "";
        public string shenfenzheng = "";
        public string BottomMenu = "";
        private string lxdh = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // For a browser that is not WeChat this ends the response, so nothing below it runs.
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            pbmxid = MyCommFun.QueryString("pbmxid");
            id = MyCommFun.QueryString("id");
            // The department, doctor name, title, fee and shift name all come from subqueries on
            // the slot row. A title code other than 1, 2 or 3 shows as unknown, and the fee is the
            // doctor's remark column.
            DataTable dt = DbHelperSQL.Query("SELECT shijian,(select ksmc from YY_KSGL where id=ksid) as ksmc,(select zjname from YY_Person WHERE id=ysid) as zjname,"
                + "(select case zhicheng when '1' then '主任医师' when '2' then '副主任医生' when '3' then '普通医生' else '未知' end from YY_Person where id=ysid) as zhicheng,"
                + "(select remark from YY_Person where id=ysid) as feiyong,(select BANCINAME from YY_BANCI where BANCIID=bcmc) as banciname FROM YY_YYXXB WHERE id=@pbmxid",
                new SqlParameter("@pbmxid", pbmxid)).Tables[0];
            // With no matching slot these fields stay empty. A post then changes no row in the
            // count update and ends with the slots-full warning.
            if (dt.Rows.Count > 0)
            {
                zxrq = dt.Rows[0]["shijian"].ToString();
                keshimc = dt.Rows[0]["ksmc"].ToString();
                ysname = dt.Rows[0]["zjname"].ToString();
                yszhicheng = dt.Rows[0]["zhicheng"].ToString();
                decimal fee;
                // The fee is rounded to two places with banker's rounding, so remark "12.345"
                // gives "12.34元" and "15" gives "15元". An empty or non-numeric value gives the
                // fixed wording instead.
                feiyong = decimal.TryParse(dt.Rows[0]["feiyong"].ToString(), out fee) ? decimal.Round(fee, 2) + "元" : " 以实际费用为准";
                guahaoshiduan = dt.Rows[0]["banciname"].ToString();
            }
            // The card must be undeleted and bound under this openid's main account. A card id
            // from another account finds no row, so shenfenzheng stays "" and a post stops with
            // the card-not-found warning.
            DataTable card = DbHelperSQL.Query("SELECT cardno,cardname,lxdh FROM YY_UserDetail WHERE id=@id and isdel='0' AND mainid IN (SELECT id FROM YY_UserMain WHERE openid=@openid)",
                new SqlParameter("@id", id), new SqlParameter("@openid", openid)).Tables[0];
            if (card.Rows.Count > 0)
            {
                // The trimmed card number is the key for both the duplicate check and the insert.
                shenfenzheng = card.Rows[0]["cardno"].ToString().Trim();
                guahaoname = card.Rows[0]["cardname"].ToString();
                lxdh = card.Rows[0]["lxdh"].ToString();
            }
            // The menu is built only on the first GET. A postback always redirects, so it is never
            // rendered then.
            if (!IsPostBack)
            {
                BottomMenu += "<li><a href=\"../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid) + "&wid=" + wid + "\">免费咨询</a></li>";
                BottomMenu += "<li><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                BottomMenu += "<li><a href=\"YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
            }
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string warn = null;
            if (shenfenzheng == "")
            {
                warn = "未找到登记卡号!请重新预约";
            }
            else if (DbHelperSQL.Query("select 1 from YY_YYJLB where yyxxid=@pbmxid and cardno=@cardno and yystatus='0'",
                new SqlParameter("@pbmxid", pbmxid), new SqlParameter("@cardno", shenfenzheng)).Tables[0].Rows.Count > 0)
            {
                // Only bookings with yystatus '0' count here, so a card whose earlier booking of
                // this slot has another status can book it again.
                warn = "患者已经预约过该医生，不能重复预约！";
            }
            else if (DbHelperSQL.ExecuteSql("update YY_YYXXB set remark=CAST(remark as int)+1 where id=@pbmxid and CAST(remark as int)<hys", new SqlParameter("@pbmxid", pbmxid)) == 0)
            {
                // The check against hys and the increment are a single UPDATE, so zero changed
                // rows means the slot is full or missing. For example, with hys 20 and remark "20"
                // no row changes.
                warn = "该班次号源已约满!请重新预约";
            }
            if (warn != null)
            {
                Response.Redirect("../../chengshifuwu/WarningShow.aspx?Msg=" + warn);
                return;
            }
            // The queue number is the count read back after the increment. A slot at remark 5
            // becomes 6, and this booking gets number 6.
            string yyxh = DbHelperSQL.Query("select remark from YY_YYXXB where id=@pbmxid", new SqlParameter("@pbmxid", pbmxid)).Tables[0].Rows[0][0].ToString();
            DbHelperSQL.ExecuteSql("insert into YY_YYJLB(yyxxid,cardno,cardname,lxdh,yyshijian,openid,yystatus,yyxh,remark,confirmshijian,confirmperson)"
                + " values(@pbmxid,@cardno,@cardname,@lxdh,@yyshijian,@openid,'0',@yyxh,'微信预约','','')",
                new SqlParameter("@pbmxid", pbmxid), new SqlParameter("@cardno", shenfenzheng), new SqlParameter("@cardname", guahaoname), new SqlParameter("@lxdh", lxdh),
                new SqlParameter("@yyshijian", guahaoshiduan), new SqlParameter("@openid", openid), new SqlParameter("@yyxh", yyxh));

            string error;
            // The booking row and the count are already written before the message is sent, and
            // nothing below undoes them.
            string token = new WeiXinCRMComm().getAccessToken(wid, out error);
            // The time text joins date, shift and number. Shift "上午" with number 6 gives "<zxrq>
            // [上午] 6号".
            YYQR.Send(token, Booked(openid, guahaoname, shenfenzheng, keshimc, ysname, zxrq + " [" + guahaoshiduan + "] " + yyxh + "号"));
            Response.Redirect("../../chengshifuwu/MessageShow.aspx?Msg=预约成功!请您按时就诊");
        }

        protected void btnReset_OnClick(object sender, EventArgs e)
        {
            // The page writes a script that goes two history entries back and ends the response,
            // so no redirect follows.
            Response.Write("<script>history.go(-2);</script>");
            Response.End();
        }

        /// <summary>预约成功的模板消息（YYQR 的那条，值经 JSON 转义）；城市服务的 yyqr 也用它</summary>
        public static string Booked(string openid, string name, string cardno, string keshi, string doctor, string time)
        {
            // The JSON is built by concatenation, so each value passes through Json first. keshi
            // is used twice, once as keyword3 and once inside the remark text.
            return "{\"touser\":\"" + Json(openid) + "\",\"template_id\":\"YOUR_TEMPLATE_ID\",\"url\":\"\",\"topcolor\":\"#FF0000\",\"data\":{"
                + "\"first\":{\"value\":\"您好，您已预约成功\",\"color\":\"#173177\"},"
                + "\"keyword1\":{\"value\":\"" + Json(name) + "\",\"color\":\"#173177\"},"
                + "\"keyword2\":{\"value\":\"" + Json(cardno) + "\",\"color\":\"#173177\"},"
                + "\"keyword3\":{\"value\":\"" + Json(keshi) + "\",\"color\":\"#173177\"},"
                + "\"keyword4\":{\"value\":\"" + Json(doctor) + "\",\"color\":\"#173177\"},"
                + "\"keyword5\":{\"value\":\"" + Json(time) + "\",\"color\":\"#173177\"},"
                + "\"remark\":{\"value\":\"温馨提醒：请您于就诊前半个小时持就诊卡到" + Json(keshi) + "护士分诊台办理挂号手续\",\"color\":\"#173177\"}}}";
        }

        private static string Json(string value)
        {
            // A null value becomes "". Quotes and backslashes are escaped, so a"b is embedded as
            // a\"b and stays inside its JSON string.
            return HttpUtility.JavaScriptStringEncode(value ?? "");
        }
    }
}

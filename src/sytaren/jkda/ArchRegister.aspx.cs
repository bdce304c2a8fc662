/*
 * Registers a health record for a mobile user after confirming the phone with an SMS code.
 * Page_Load runs on every request and ends it when openid is missing; only the first load fills
 * the hidden fields and the bottom menu. On submit the form fields are checked one by one, and the
 * code is matched against recent SMS log rows. The name and phone must then match a patient row in
 * SF_BRXXK or, failing that, in ZY_BRXXK. Each failed check redirects to WarningShow.aspx with a
 * message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.Web.weixin;

namespace SelraDex.Web.sytaren.jkda
{
    public partial class ArchRegister : WeiXinPage
    {
        /// <summary>
        /// 本次会话中验证码验证通过的 openid|姓名|身份证号码|手机号码，建档页只为它建档
        /// </summary>
        public const string SessionChecked = "dt_session_arch_checked";

        public string openid = "";
        public string wid = "";
        public string BottomMenu = "";
        Model.YY_UserDetail userdetail = new Model.YY_UserDetail();
        Model.YY_UserMain usermain = new Model.YY_UserMain();
        BLL.YY_UserDetail blluserdetail = new BLL.YY_UserDetail();
        BLL.YY_UserMain bllYYMain = new BLL.YY_UserMain();
        
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();

            openid = MyCommFun.QueryString("openid");
            wid = MyCommFun.QueryString("wid");
            

            // Response.End stops the page here, so the rest of Page_Load and any event handler
            // never run without an openid.
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
            }
            else
            {
                if (!IsPostBack)
                {
                    hidopenid.Value = openid;
                    hidwid.Value = wid;
                   
                        BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + ScriptQueryValue(hidopenid.Value.ToString()) + "&wid=" + ScriptQueryValue(hidwid.Value.ToString()) + "'\">免费咨询</span></li>";
                        BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + QueryValue(hidwid.Value.ToString()) + "\">立即通话</a></li>";
                        BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + QueryValue(wid) + "&openid=" + QueryValue(openid) + "\">手机预约</a></li>";
                        BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
                }
            }
        }

        /// <summary>
        /// URL-encodes for the query string, then HTML-attribute-encodes for the href; null becomes
        /// empty.
        /// </summary>
        private static string QueryValue(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(value ?? ""));
        }

        /// <summary>
        /// Adds JavaScript string encoding between the two steps, since the value ends up inside a
        /// quoted string in an onclick attribute.
        /// </summary>
        private static string ScriptQueryValue(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value ?? "")));
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string sSQL;
            // The checks run in the order name, ID number, phone, code, and the first empty field
            // decides the message. The ID number is only checked for presence.
            if (string.IsNullOrEmpty(strName.Value))
            {
                sSQL = "../../chengshifuwu/WarningShow.aspx?Msg=姓名不能为空!";
                Response.Redirect(sSQL);
                return;
            }
            if (string.IsNullOrEmpty(strSfzh.Value))
            {
                sSQL = "../../chengshifuwu/WarningShow.aspx?Msg=身份证号码不能为空!";
                Response.Redirect(sSQL);
                return;
            }
            if (string.IsNullOrEmpty(phonum.Value))
            {
                sSQL = "../../chengshifuwu/WarningShow.aspx?Msg=手机号码不能为空!";
                Response.Redirect(sSQL);
                return;
            }
            if (string.IsNullOrEmpty(strYzm.Value))
            {
                sSQL = "../../chengshifuwu/WarningShow.aspx?Msg=验证码不能为空!";
                Response.Redirect(sSQL);
                return;
            }
            // Only a row with this phone and this exact code, sent within 60 seconds, counts. A
            // code sent 45 s ago passes, and one sent 61 s ago is rejected.
            sSQL = "SELECT id,lxdh,dxtype,dxcontent,createtime,fssj,fsbz  FROM T_DX_SSCONTENT where lxdh='" + phonum.Value.Trim().Replace("'", "''") + "' and dxcontent='" + strYzm.Value.Replace("'", "''") + "' and datediff( second , fssj, GETDATE() )<=60 order by id desc";
            DataTable dtDxmodel = DbHelperSQL.QueryHIS(sSQL, 68, "DX").Tables[0];
            if (dtDxmodel.Rows.Count > 0)
            {
                sSQL = "SELECT * FROM  SF_BRXXK where hzxm='" + strName.Value.Replace("'", "''") + "' and lxdh='" + phonum.Value.Replace("'", "''") + "'";
                DataTable dtBryymodel = DbHelperSQL.QueryHIS(sSQL, 68, "HIS").Tables[0];
                // A name and phone pair not found in SF_BRXXK gets a second lookup in ZY_BRXXK,
                // and only a miss in both stops the registration.
                if (dtBryymodel.Rows.Count == 0)
                {
                    sSQL = "SELECT * FROM  ZY_BRXXK where hzxm='" + strName.Value.Replace("'", "''") + "' and lxdh='" + phonum.Value.Replace("'", "''") + "'";
                    DataTable dtBryykModel = DbHelperSQL.QueryHIS(sSQL, 68, "HIS").Tables[0];
                    if (dtBryykModel.Rows.Count == 0)
                    {
                        sSQL = "../../chengshifuwu/WarningShow.aspx?Msg=该手机号码未在我院查找到登记记录或者该手机号码非建档人员本人手机号码!";
                        Response.Redirect(sSQL);
                        return;
                    }
                }
                Session[SessionChecked] = hidopenid.Value + "|" + strName.Value + "|" + strSfzh.Value + "|" + phonum.Value.Trim();
                Response.Redirect("CreateArch.aspx?openid=" + HttpUtility.UrlEncode(hidopenid.Value) + "&wid=" + HttpUtility.UrlEncode(hidwid.Value) + "&strName=" + HttpUtility.UrlEncode(strName.Value)
                    + "&strsfzh=" + HttpUtility.UrlEncode(strSfzh.Value) + "&phonum=" + HttpUtility.UrlEncode(phonum.Value.Trim()));
            }
            else
            {
                sSQL = "../../chengshifuwu/WarningShow.aspx?Msg=输入验证码有误(一分钟内有效)!";
                Response.Redirect(sSQL);
                return;
            }
          }
        }
    }

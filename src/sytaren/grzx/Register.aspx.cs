/*
 * Registers a WeChat user and links hospital cards found under the same name and phone. Page_Load
 * requires openid and, on first load, copies openid and wid into hidden fields that btnPost reads
 * back on postback. btnPost builds a YY_UserMain record from those fields, a nickname fetched
 * through WeChat and the posted txtName and txtTel values. If the openid has no record yet, it
 * adds one and reads back its id. It then copies each matching row from the HIS tables SF_BRXXK
 * and ZY_BRXXK into YY_UserDetail and redirects to BindCards.aspx. An already-registered openid
 * goes to a warning page instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.DBUtility;
using SelraDex.Common;
namespace SelraDex.Web.sytaren.grzx
{
    public partial class Register : weixin.WeiXinPage
    {
        public string openid = "";
        /// <summary>
        /// wid is kept as the raw query string here and is only converted to int in btnPost.
        /// </summary>
        public string wid = "";
        public string BottomMenu = "";
        /// <summary>
        /// A single detail instance is reused for every card added below. Each row overwrites all
        /// the fields set before Add is called.
        /// </summary>
        SelraDex.Model.YY_UserDetail userdetail = new SelraDex.Model.YY_UserDetail();
        SelraDex.Model.YY_UserMain usermain = new SelraDex.Model.YY_UserMain();
        SelraDex.BLL.YY_UserDetail blluserdetail = new BLL.YY_UserDetail();
        SelraDex.BLL.YY_UserMain bllYYMain = new BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            openid = MyCommFun.QueryString("openid");
            wid = MyCommFun.QueryString("wid");
            // Response.End stops the request after the alert, so no menu or hidden fields are
            // produced.
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
            }
            else if (!IsPostBack)
            {

                // btnPost reads openid and wid from these hidden fields, not the query string, so
                // they must be set before any postback.
                hidopenid.Value = openid;
                hidwid.Value = wid;
                this.BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(hidopenid.Value.ToString()) + "&wid=" + HttpUtility.UrlEncode(hidwid.Value.ToString()) + "'\">免费咨询</span></li>";
                this.BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + HttpUtility.UrlEncode(hidwid.Value.ToString()) + "\">立即通话</a></li>";
                this.BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + HttpUtility.UrlEncode(wid) + "&openid=" + HttpUtility.UrlEncode(openid) + "\">手机预约</a></li>";
                this.BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }

        }
        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            usermain.openid = hidopenid.Value.ToString();
            // Convert.ToInt32 throws FormatException on an empty or non-numeric wid, e.g. "" fails
            // while "3" gives 3.
            usermain.wid = Convert.ToInt32(hidwid.Value.ToString());
            //获取用户昵称
            string ErrorInfo = "";
            WeiXinComm.WeiXinCRMComm relation = new WeiXinComm.WeiXinCRMComm();
            // An access token for this wid is obtained first. GetUserInfo uses it with the openid,
            // and its result is stored as the nickname.
            string access_token = relation.getAccessToken(Convert.ToInt32(hidwid.Value.ToString()), out ErrorInfo);
            string nicheng = MyCommFun.GetUserInfo(access_token, hidopenid.Value.ToString());
            usermain.nicheng = nicheng;
            usermain.sex = "";
            // Name and phone come from raw form fields by name, not from server controls; an
            // absent field gives null.
            usermain.xingming = Request.Form["txtName"];
            usermain.yytel = Request.Form["txtTel"];
            usermain.createtime = System.DateTime.Now.ToString();
            usermain.isguanzhu = "1";
            //验证是否以前注册信息
            if (!bllYYMain.Exists(usermain.openid))
            {
                //注册信息
                if (bllYYMain.Add(usermain) > 0)
                {

                    // The new record's id is read back by openid and used from the first returned
                    // row as mainid for every linked card.
                    string u_str = "SELECT     id,wid,openid,nicheng,sex,xingming,yytel,createtime,isguanzhu \r\n" +
              "FROM         YY_UserMain WHERE     openid='" + SqlText(usermain.openid) + "'";
                    DataTable dt_u = DbHelperSQL.Query(u_str).Tables[0];
                    if (dt_u.Rows.Count > 0)
                    {
                        //判断是否可以绑定住院和门诊数据
                        userdetail.mainid = Convert.ToInt32(dt_u.Rows[0]["id"].ToString());
                        // Every automatically linked card is recorded with relation '本人'.
                        userdetail.relation = "本人";
                        // The HIS lookups run only when a phone number was entered, and both
                        // queries require the name and phone to match exactly.
                        if (!string.IsNullOrEmpty(usermain.yytel))
                        {
                            //先在门诊病人信息卡表里面查找

                            string u_strM = "select * from SF_BRXXK where hzxm='" + SqlText(usermain.xingming) + "' and lxdh='" + SqlText(usermain.yytel) + "'";
                            DataTable dt_uM = DbHelperSQL.QueryHIS(u_strM, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                            if (dt_uM.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt_uM.Rows.Count; i++)
                                {
                                    // An 8-character card number is typed '就诊卡', any other length
                                    // '社保卡'. E.g. "12345678" gives 就诊卡 and a 10-character number
                                    // gives 社保卡.
                                    if (dt_uM.Rows[i]["cardno"].ToString().Length == 8)
                                    {
                                        userdetail.cardtype = "就诊卡";
                                    }
                                    else
                                    {
                                        userdetail.cardtype = "社保卡";
                                    }

                                    userdetail.cardno = dt_uM.Rows[i]["cardno"].ToString();
                                    userdetail.cardname = dt_uM.Rows[i]["hzxm"].ToString();
                                    userdetail.sfzno = dt_uM.Rows[i]["sfzh"].ToString();
                                    userdetail.lxdh = dt_uM.Rows[i]["lxdh"].ToString();
                                    userdetail.lxdz = dt_uM.Rows[i]["lxdz"].ToString();
                                    userdetail.isdel = "0";
                                    blluserdetail.Add(userdetail);
                                }

                            }
                            //住院病人表里面插入数据
                            string u_strZ = " select * from ZY_BRXXK where hzxm='" + SqlText(usermain.xingming) + "' and lxdh='" + SqlText(usermain.yytel) + "'";
                            DataTable dt_uZ = DbHelperSQL.QueryHIS(u_strZ, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                            if (dt_uZ.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt_uZ.Rows.Count; i++)
                                {
                                    // Rows from ZY_BRXXK take blh as the card number and type
                                    // '住院号', the type that SelJCBG filters on.
                                    userdetail.cardtype = "住院号";
                                    userdetail.cardno = dt_uZ.Rows[i]["blh"].ToString();
                                    userdetail.cardname = dt_uZ.Rows[i]["hzxm"].ToString();
                                    userdetail.sfzno = dt_uZ.Rows[i]["sfzh"].ToString();
                                    userdetail.lxdh = dt_uZ.Rows[i]["lxdh"].ToString();
                                    userdetail.lxdz = dt_uZ.Rows[i]["lxdz"].ToString();
                                    userdetail.isdel = "0";
                                    blluserdetail.Add(userdetail);
                                }

                            }
                        }
                    }




                    // This redirect follows any successful Add, whether or not any HIS card was
                    // linked.
                    Response.Redirect("BindCards.aspx?openid=" + hidopenid.Value.ToString() + "&wid=" + hidwid.Value.ToString());
                }
                else
                {
                    // Reached when Add returns 0 or less; nothing else is written for this
                    // registration.
                    Response.Write("<script>alert('参数错误,请联系管理员！');</script>");
                }

            }
            else
            {
                // An openid that already has a record is sent to a warning page with the message
                // in the query string.
                string url = "../../chengshifuwu/WarningShow.aspx?Msg=您的微信已经注册！";
                Response.Redirect(url);
            }


        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal; null stays
        /// null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}

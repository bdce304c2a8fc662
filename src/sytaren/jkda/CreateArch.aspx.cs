/*
 * Creates an archive (YY_JKDA) record for a WeChat user and links their hospital records to a
 * member account. Page_Load accepts the request only when the session value under
 * ArchRegister.SessionChecked equals openid, name, ID number and phone from the query string
 * joined by '|'. It then copies those values into hidden fields and builds the bottom menu.
 * btnPost_OnClick inserts a YY_JKDA row if none exists for the openid and name, and makes sure a
 * YY_UserMain row exists. It then searches the HIS tables SF_BRXXK and ZY_BRXXK by name plus phone
 * numbers or ID number and adds each number not yet stored to YY_UserDetail. Finally it redirects
 * to a message page with the counts.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.DBUtility;
using Senparc.Weixin;
using Senparc.Weixin.MP;

namespace SelraDex.Web.sytaren.jkda
{
    public partial class CreateArch : SelraDex.Web.weixin.WeiXinPage
    {
        /// <summary>
        /// openid, wid and BottomMenu are public, so the page markup can read them; BottomMenu is
        /// filled only on the first load.
        /// </summary>
        public string openid = "";
        public string wid = "";
        public string BottomMenu = "";
        YY_UserDetail userdetail = new YY_UserDetail();
        YY_UserMain usermain = new YY_UserMain();
        SelraDex.BLL.YY_UserDetail blluserdetail = new SelraDex.BLL.YY_UserDetail();
        SelraDex.BLL.YY_UserMain bllYYMain = new SelraDex.BLL.YY_UserMain();
        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            openid = MyCommFun.QueryString("openid");
            wid = MyCommFun.QueryString("wid");
            // These three are assigned on every request, postbacks included, so btnPost_OnClick
            // works with the query-string values; without them in the URL the check below fails on
            // postback too.
            hidname.Value = MyCommFun.QueryString("strName");
            hidsfzh.Value = MyCommFun.QueryString("strsfzh");
            hidsjh.Value = MyCommFun.QueryString("phonum");
            // Example: openid o1, name N, ID number S and phone P pass only if the session holds
            // "o1|N|S|P"; an empty openid is rejected regardless.
            if (openid == "" || (Session[ArchRegister.SessionChecked] as string) != openid + "|" + hidname.Value + "|" + hidsfzh.Value + "|" + hidsjh.Value)
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
                return;
            }
            // hidopenid and hidwid are set only on the first load; on postback their posted values
            // remain and the menu is not rebuilt.
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid;
                // The onclick value is URL-encoded, then JavaScript-string-encoded for the
                // single-quoted location.href string, then attribute-encoded; &amp; becomes & when
                // the attribute is parsed.
                BottomMenu = BottomMenu + "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + 
                    JsUrlParam(hidopenid.Value.ToString()) + "&amp;wid=" + JsUrlParam(hidwid.Value.ToString()) +"'\">免费咨询</span></li>";
                BottomMenu = BottomMenu + "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + UrlParam(hidwid.Value.ToString()) + "\">立即通话</a></li>";
                BottomMenu = BottomMenu + "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + UrlParam(wid) + "&amp;openid=" + UrlParam(openid) + "\">手机预约</a></li>";
                BottomMenu = BottomMenu + "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=3'\">微官网</span></li>";
            }
        }

        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// For values placed straight into an href query string: URL-encoding first, then attribute
        /// encoding for the double-quoted attribute.
        /// </summary>
        private static string UrlParam(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(value ?? ""));
        }

        /// <summary>
        /// Adds a JavaScript-string step between the two encodings because the URL sits inside a
        /// quoted script string inside an attribute.
        /// </summary>
        private static string JsUrlParam(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value ?? "")));
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            // An archive counts as existing only when a row matches both openid and name, so the
            // same openid with a different name gets a new archive.
            string sql = "SELECT * FROM YY_JKDA WHERE openid='" + SqlText(hidopenid.Value) + "' AND strname='" + SqlText(hidname.Value) + "'";
            DataTable dt = DbHelperSQL.Query(sql).Tables[0];
            if (dt.Rows.Count == 0)
            {
                // createdata takes DateTime.Now formatted by the server culture, and flag is
                // always '1'.
                string strsql2 = "INSERT INTO YY_JKDA (openid,strname,strsfzh,strtel0,strtel1,strtel2,strtel3,strtel4,strtel5,createdata,flag) " +
                    "    VALUES\r\n                           (" +
                    "'" + SqlText(hidopenid.Value) + "'," +
                    "'" + SqlText(hidname.Value) + "'," +
                    "'" + SqlText(hidsfzh.Value) + "'," +
                    "'" + SqlText(hidsjh.Value) + "'," +
                    "'" + SqlText(strTel1.Value) + "'," +
                    "'" + SqlText(strTel2.Value) + "'," +
                    "'" + SqlText(strTel3.Value) + "'," +
                    "'" + SqlText(strTel4.Value) + "'," +
                    "'" + SqlText(strTel5.Value) + "'," +
                    "'" + DateTime.Now.ToString() + "'," + "'1')";
                // Everything below runs only when the insert reports affected rows; otherwise the
                // user goes to the failure page.
                if (DbHelperSQL.ExecuteSql(strsql2) > 0)
                {
                    // w counts rows stored as 就诊卡 and v rows stored as 住院号 in this request; both
                    // appear in the final message.
                    int w = 0;
                    int v = 0;
                    string memss = "SELECT     id, wid, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu FROM         dbo.YY_UserMain where isguanzhu='1' and openid='" + SqlText(hidopenid.Value.ToString()) + "'";
                    DataTable rs = DbHelperSQL.Query(memss).Tables[0];
                    // The member lookup requires isguanzhu='1'. When none is found, a row is
                    // inserted with wid 68 and isguanzhu '1', and the query is repeated so that
                    // rs.Rows[0]["id"] below refers to it.
                    if (rs.Rows.Count == 0)
                    {
                        string insertMainSql = "INSERT INTO YY_UserMain (wid,openid,nicheng,sex,xingming,yytel,createtime,isguanzhu)" +
                                        "     VALUES (68,'" + SqlText(hidopenid.Value) + "','','','" + SqlText(hidname.Value) + "','" + SqlText(hidsjh.Value) +
                                        "','" + System.DateTime.Now.ToString() + "','1')";
                        DbHelperSQL.ExecuteSql(insertMainSql);
                        rs = DbHelperSQL.Query(memss).Tables[0];
                    }
                    // Builds the phone filter from the registered phone plus each non-empty extra
                    // phone, trimmed: phone P with strTel2 Q gives " and lxdh in ('P','Q')". The
                    // emptiness test runs on the untrimmed value, so an entry of only spaces adds
                    // ''.
                    string strwhere = " and lxdh in ('" + SqlText(hidsjh.Value.ToString().Trim()) + "'";
                    if (!String.IsNullOrEmpty(strTel1.Value))
                    {
                        strwhere += ",'" + SqlText(strTel1.Value.ToString().Trim()) + "'";
                    }
                    if (!String.IsNullOrEmpty(strTel2.Value))
                    {
                        strwhere += ",'" + SqlText(strTel2.Value.ToString().Trim()) + "'";
                    }
                    if (!String.IsNullOrEmpty(strTel3.Value))
                    {
                        strwhere += ",'" + SqlText(strTel3.Value.ToString().Trim()) + "'";
                    }
                    if (!String.IsNullOrEmpty(strTel4.Value))
                    {
                        strwhere += ",'" + SqlText(strTel4.Value.ToString().Trim()) + "'";
                    }
                    if (!String.IsNullOrEmpty(strTel5.Value))
                    {
                        strwhere += ",'" + SqlText(strTel5.Value.ToString().Trim()) + "'";
                    }
                    strwhere += ")";

                    //就诊卡：
                    string hisCardsSql = "SELECT * FROM  SF_BRXXK WHERE hzxm='" + SqlText(hidname.Value.ToString().Trim()) + "' " + strwhere;
                    // QueryHIS takes wid as an integer; Convert.ToInt32 throws if hidwid is empty
                    // or not a number.
                    DataTable hisCards = DbHelperSQL.QueryHIS(hisCardsSql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (hisCards.Rows.Count > 0)
                    {
                        for (int j = 0; j < hisCards.Rows.Count; j++)
                        {
                            // Each candidate is checked against YY_UserDetail by mainid and cardno
                            // before inserting. A card found both by phone here and by ID number
                            // below is therefore stored and counted once, and so is a repeated row
                            // within one result.
                            string detailSql = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel FROM         YY_UserDetail where mainid=" + rs.Rows[0]["id"].ToString() + " and cardno='" + hisCards.Rows[j]["cardno"].ToString() + "'";
                            DataTable existing = DbHelperSQL.Query(detailSql).Tables[0];
                            if (existing.Rows.Count == 0)
                            {
                                // Rows found by phone keep the HIS row's lxdh and take the ID
                                // number the user entered; rows found by ID number below do the
                                // reverse, taking the HIS sfzh and the entered phone.
                                string insertDetailSql = "INSERT INTO YY_UserDetail (mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) "
         + "     VALUES (" + rs.Rows[0]["id"].ToString() + ",'其他','就诊卡','"
         + SqlText(hisCards.Rows[j]["cardno"].ToString()) + "','" + SqlText(hisCards.Rows[j]["hzxm"].ToString()) + "','" + SqlText(hidsfzh.Value.ToString()) + "','" + SqlText(hisCards.Rows[j]["lxdh"].ToString()) + "','"
         + SqlText(hisCards.Rows[j]["lxdz"].ToString()) + "','1')";
                                DbHelperSQL.ExecuteSql(insertDetailSql);
                                w = w + 1;
                            }
                        }
                    }

                    //身份证:
                    string cardsByIdSql = "SELECT * FROM  SF_BRXXK WHERE hzxm='" + SqlText(hidname.Value.ToString().Trim()) + "' and sfzh='" + SqlText(hidsfzh.Value.ToString().Trim()) + "'";
                    // The second lookup on the same table matches name and ID number instead of
                    // phone, so it also returns records whose phone is not in the list.
                    DataTable cardsById = DbHelperSQL.QueryHIS(cardsByIdSql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (cardsById.Rows.Count > 0)
                    {
                        for (int j = 0; j < cardsById.Rows.Count; j++)
                        {
                            string detailSql = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel FROM         YY_UserDetail where mainid=" + rs.Rows[0]["id"].ToString() + " and cardno='" + cardsById.Rows[j]["cardno"].ToString() + "'";
                            DataTable existing = DbHelperSQL.Query(detailSql).Tables[0];
                            if (existing.Rows.Count == 0)
                            {
                                string insertDetailSql = "INSERT INTO YY_UserDetail (mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) "
         + "     VALUES (" + rs.Rows[0]["id"].ToString() + ",'其他','就诊卡','"
         + SqlText(cardsById.Rows[j]["cardno"].ToString()) + "','" + SqlText(cardsById.Rows[j]["hzxm"].ToString()) + "','" + SqlText(cardsById.Rows[j]["sfzh"].ToString()) + "','" + SqlText(hidsjh.Value.ToString().Trim()) + "','"
         + SqlText(cardsById.Rows[j]["lxdz"].ToString()) + "','1')";
                                DbHelperSQL.ExecuteSql(insertDetailSql);
                                w = w + 1;
                            }
                        }
                    }

                    //住院号
                    string inpatientsSql = "SELECT * FROM  ZY_BRXXK WHERE hzxm='" + SqlText(hidname.Value.ToString().Trim()) + "' " + strwhere;
                    // ZY_BRXXK rows use blh as the card number and are stored with cardtype 住院号,
                    // counted in v.
                    DataTable inpatients = DbHelperSQL.QueryHIS(inpatientsSql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (inpatients.Rows.Count > 0)
                    {
                        for (int j = 0; j < inpatients.Rows.Count; j++)
                        {
                            string detailSql = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel FROM         YY_UserDetail where mainid=" + rs.Rows[0]["id"].ToString() + " and cardno='" + inpatients.Rows[j]["blh"].ToString() + "'";
                            DataTable existing = DbHelperSQL.Query(detailSql).Tables[0];
                            if (existing.Rows.Count == 0)
                            {
                                string insertDetailSql = "INSERT INTO YY_UserDetail (mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) "
         + "     VALUES (" + rs.Rows[0]["id"].ToString() + ",'其他','住院号','"
         + SqlText(inpatients.Rows[j]["blh"].ToString()) + "','" + SqlText(inpatients.Rows[j]["hzxm"].ToString()) + "','" + SqlText(hidsfzh.Value.ToString()) + "','" + SqlText(inpatients.Rows[j]["lxdh"].ToString()) + "','"
         + SqlText(inpatients.Rows[j]["lxdz"].ToString()) + "','1')";
                                DbHelperSQL.ExecuteSql(insertDetailSql);
                                v = v + 1;
                            }
                        }
                    }
                    //身份证：
                    string inpatientsByIdSql = "SELECT * FROM  ZY_BRXXK WHERE hzxm='" + SqlText(hidname.Value.ToString().Trim()) + "' and sfzh='" + SqlText(hidsfzh.Value.ToString().Trim()) + "'";
                    // The same ID-number lookup against ZY_BRXXK, with the same duplicate check on
                    // blh.
                    DataTable inpatientsById = DbHelperSQL.QueryHIS(inpatientsByIdSql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (inpatientsById.Rows.Count > 0)
                    {
                        for (int j = 0; j < inpatientsById.Rows.Count; j++)
                        {
                            string detailSql = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel FROM         YY_UserDetail where mainid=" + rs.Rows[0]["id"].ToString() + " and cardno='" + inpatientsById.Rows[j]["blh"].ToString() + "'";
                            DataTable existing = DbHelperSQL.Query(detailSql).Tables[0];
                            if (existing.Rows.Count == 0)
                            {
                                string insertDetailSql = "INSERT INTO YY_UserDetail (mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) "
         + "     VALUES (" + rs.Rows[0]["id"].ToString() + ",'其他','住院号','"
         + SqlText(inpatientsById.Rows[j]["blh"].ToString()) + "','" + SqlText(inpatientsById.Rows[j]["hzxm"].ToString()) + "','" + SqlText(inpatientsById.Rows[j]["sfzh"].ToString()) + "','" + SqlText(hidsjh.Value.ToString().Trim()) + "','"
         + SqlText(inpatientsById.Rows[j]["lxdz"].ToString()) + "','1')";
                                DbHelperSQL.ExecuteSql(insertDetailSql);
                                v = v + 1;
                            }
                        }
                    }
                    // Example: two new cards and one new inpatient number give a message reporting
                    // 2 and 1; records linked before this request are not counted.
                    string sg = "../../chengshifuwu/MessageShow.aspx?Msg=档案创建成功[本次共为您查找到" + w + "个就诊卡和" + v + "个住院号]!";
                    Response.Redirect(sg);
                }
                else
                {
                    string sg = "../../chengshifuwu/WarningShow.aspx?Msg=档案创建失败，请返回重试！";
                    Response.Redirect(sg);
                }
            }
            else
            {
                // A second submit for the same openid and name lands here and changes nothing.
                string sg = "../../chengshifuwu/MessageShow.aspx?Msg=档案已经存在，不需要重复创建！";
                Response.Redirect(sg);
            }
        }
    }
}

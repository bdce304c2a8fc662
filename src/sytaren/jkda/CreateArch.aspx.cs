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
            hidname.Value = MyCommFun.QueryString("strName");
            hidsfzh.Value = MyCommFun.QueryString("strsfzh");
            hidsjh.Value = MyCommFun.QueryString("phonum");
            if (openid == "")
            {
                Response.Write("<script>alert('参数错误');</script>");
                Response.End();
                return;
            }
            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid;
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

        private static string UrlParam(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(value ?? ""));
        }

        private static string JsUrlParam(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(value ?? "")));
        }

        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            string sql = "SELECT * FROM YY_JKDA WHERE openid='" + SqlText(hidopenid.Value) + "' AND strname='" + SqlText(hidname.Value) + "'";
            DataTable dt = DbHelperSQL.Query(sql).Tables[0];
            if (dt.Rows.Count == 0)
            {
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
                if (DbHelperSQL.ExecuteSql(strsql2) > 0)
                {
                    int w = 0;
                    int v = 0;
                    string memss = "SELECT     id, wid, openid, nicheng, sex, xingming, yytel, createtime, isguanzhu FROM         dbo.YY_UserMain where isguanzhu='1' and openid='" + SqlText(hidopenid.Value.ToString()) + "'";
                    DataTable rs = DbHelperSQL.Query(memss).Tables[0];
                    if (rs.Rows.Count == 0)
                    {
                        string myslq3 = "INSERT INTO YY_UserMain (wid,openid,nicheng,sex,xingming,yytel,createtime,isguanzhu)" +
                                        "     VALUES (68,'" + SqlText(hidopenid.Value) + "','','','" + SqlText(hidname.Value) + "','" + SqlText(hidsjh.Value) +
                                        "','" + System.DateTime.Now.ToString() + "','1')";
                        DbHelperSQL.ExecuteSql(myslq3);
                        rs = DbHelperSQL.Query(memss).Tables[0];
                    }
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
                    string myslq = "SELECT * FROM  SF_BRXXK WHERE hzxm='" + SqlText(hidname.Value.ToString().Trim()) + "' " + strwhere;
                    DataTable dt2 = DbHelperSQL.QueryHIS(myslq, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (dt2.Rows.Count > 0)
                    {
                        for (int j = 0; j < dt2.Rows.Count; j++)
                        {
                            string myslq5 = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel FROM         YY_UserDetail where mainid=" + rs.Rows[0]["id"].ToString() + " and cardno='" + dt2.Rows[j]["cardno"].ToString() + "'";
                            DataTable dt3 = DbHelperSQL.Query(myslq5).Tables[0];
                            if (dt3.Rows.Count == 0)
                            {
                                string myslq4 = "INSERT INTO YY_UserDetail (mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) "
         + "     VALUES (" + rs.Rows[0]["id"].ToString() + ",'其他','就诊卡','"
         + SqlText(dt2.Rows[j]["cardno"].ToString()) + "','" + SqlText(dt2.Rows[j]["hzxm"].ToString()) + "','" + SqlText(hidsfzh.Value.ToString()) + "','" + SqlText(dt2.Rows[j]["lxdh"].ToString()) + "','"
         + SqlText(dt2.Rows[j]["lxdz"].ToString()) + "','1')";
                                DbHelperSQL.ExecuteSql(myslq4);
                                w = w + 1;
                            }
                        }
                    }

                    //身份证:
                    string myslq2 = "SELECT * FROM  SF_BRXXK WHERE hzxm='" + SqlText(hidname.Value.ToString().Trim()) + "' and sfzh='" + SqlText(hidsfzh.Value.ToString().Trim()) + "'";
                    DataTable dt23 = DbHelperSQL.QueryHIS(myslq2, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (dt23.Rows.Count > 0)
                    {
                        for (int j = 0; j < dt23.Rows.Count; j++)
                        {
                            string myslq5 = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel FROM         YY_UserDetail where mainid=" + rs.Rows[0]["id"].ToString() + " and cardno='" + dt23.Rows[j]["cardno"].ToString() + "'";
                            DataTable dt3 = DbHelperSQL.Query(myslq5).Tables[0];
                            if (dt3.Rows.Count == 0)
                            {
                                string myslq4 = "INSERT INTO YY_UserDetail (mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) "
         + "     VALUES (" + rs.Rows[0]["id"].ToString() + ",'其他','就诊卡','"
         + SqlText(dt23.Rows[j]["cardno"].ToString()) + "','" + SqlText(dt23.Rows[j]["hzxm"].ToString()) + "','" + SqlText(dt23.Rows[j]["sfzh"].ToString()) + "','" + SqlText(hidsjh.Value.ToString().Trim()) + "','"
         + SqlText(dt23.Rows[j]["lxdz"].ToString()) + "','1')";
                                DbHelperSQL.ExecuteSql(myslq4);
                                w = w + 1;
                            }
                        }
                    }

                    //住院号
                    string myslq12 = "SELECT * FROM  ZY_BRXXK WHERE hzxm='" + SqlText(hidname.Value.ToString().Trim()) + "' " + strwhere;
                    DataTable dt22 = DbHelperSQL.QueryHIS(myslq12, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (dt22.Rows.Count > 0)
                    {
                        for (int j = 0; j < dt22.Rows.Count; j++)
                        {
                            string myslq5 = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel FROM         YY_UserDetail where mainid=" + rs.Rows[0]["id"].ToString() + " and cardno='" + dt22.Rows[j]["blh"].ToString() + "'";
                            DataTable dt3 = DbHelperSQL.Query(myslq5).Tables[0];
                            if (dt3.Rows.Count == 0)
                            {
                                string myslq4 = "INSERT INTO YY_UserDetail (mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) "
         + "     VALUES (" + rs.Rows[0]["id"].ToString() + ",'其他','住院号','"
         + SqlText(dt22.Rows[j]["blh"].ToString()) + "','" + SqlText(dt22.Rows[j]["hzxm"].ToString()) + "','" + SqlText(hidsfzh.Value.ToString()) + "','" + SqlText(dt22.Rows[j]["lxdh"].ToString()) + "','"
         + SqlText(dt22.Rows[j]["lxdz"].ToString()) + "','1')";
                                DbHelperSQL.ExecuteSql(myslq4);
                                v = v + 1;
                            }
                        }
                    }
                    //身份证：
                    string myslq22 = "SELECT * FROM  ZY_BRXXK WHERE hzxm='" + SqlText(hidname.Value.ToString().Trim()) + "' and sfzh='" + SqlText(hidsfzh.Value.ToString().Trim()) + "'";
                    DataTable dt222 = DbHelperSQL.QueryHIS(myslq22, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                    if (dt222.Rows.Count > 0)
                    {
                        for (int j = 0; j < dt222.Rows.Count; j++)
                        {
                            string myslq5 = "SELECT     id, mainid, relation, cardtype, cardno, cardname, sfzno, lxdh, lxdz, isdel FROM         YY_UserDetail where mainid=" + rs.Rows[0]["id"].ToString() + " and cardno='" + dt222.Rows[j]["blh"].ToString() + "'";
                            DataTable dt3 = DbHelperSQL.Query(myslq5).Tables[0];
                            if (dt3.Rows.Count == 0)
                            {
                                string myslq4 = "INSERT INTO YY_UserDetail (mainid,relation,cardtype,cardno,cardname,sfzno,lxdh,lxdz,isdel) "
         + "     VALUES (" + rs.Rows[0]["id"].ToString() + ",'其他','住院号','"
         + SqlText(dt222.Rows[j]["blh"].ToString()) + "','" + SqlText(dt222.Rows[j]["hzxm"].ToString()) + "','" + SqlText(dt222.Rows[j]["sfzh"].ToString()) + "','" + SqlText(hidsjh.Value.ToString().Trim()) + "','"
         + SqlText(dt222.Rows[j]["lxdz"].ToString()) + "','1')";
                                DbHelperSQL.ExecuteSql(myslq4);
                                v = v + 1;
                            }
                        }
                    }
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
                string sg = "../../chengshifuwu/MessageShow.aspx?Msg=档案已经存在，不需要重复创建！";
                Response.Redirect(sg);
            }
        }
    }
}

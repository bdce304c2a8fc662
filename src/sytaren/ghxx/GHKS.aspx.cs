/*
 * Lists the hospital's departments as links that each lead to CardsSel.aspx, and builds a bottom
 * menu of links. On first load Page_Load resolves openid, stores the ids in hidden fields, then
 * passes the result of GetAllKS to GetDeptList. GetDeptList appends one list item per department
 * to InfoList.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using SelraDex.BLL;
using SelraDex.DBUtility;
using SelraDex.Common;
using SelraDex.Web.weixin;
using SelraDex.Model;

namespace SelraDex.Web.sytaren.ghxx
{
    public partial class GHKS : WeiXinPage
    {
        #region 属性

        public string openid = "";
        public string InfoList="";
        public int wid = 0;
        public string BottomMenu = "";
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            // All the work happens only on the first load, so a postback renders with an empty
            // InfoList and BottomMenu.
            if (!IsPostBack)
            {
                OnlyWeiXinLook();
                wid = MyCommFun.RequestInt("wid");
                openid = MyCommFun.QueryString("openid");

                SelraDex.Model.wx_userweixin model = bll.GetModel(wid);
                if (openid == "" || openid == null)
                {
                    try
                    {
                        openid = MyCommFun.GetOpenId(model.AppId, model.AppSecret);
                    }
                    catch
                    {
                        // The catch also covers a null model, since a missing account for wid
                        // makes the member access above throw; GetZXYYUrl supplies the redirect
                        // target.
                        Response.Redirect(GetZXYYUrl());
                    }
                }
                if (openid == "")
                {
                    Response.Write("<script>alert('参数错误');</script>");
                    Response.End();

                }
                else
                {
                    hidwid.Value = wid.ToString();
                    hidopenid.Value = openid.ToString();
                    // The openid is URL-encoded, and any apostrophe becomes %27 so it cannot break
                    // the single-quoted onclick string.
                    BottomMenu += "<li class=\"zx\"><span onclick=\"javascript:location.href='../Question/skipPage.aspx?openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "&wid=" + wid + "'\">免费咨询</span></li>";
                    BottomMenu += "<li class=\"tel\"><a href=\"../Question/TXL.aspx?wid=" + wid + "\">立即通话</a></li>";
                    BottomMenu += "<li class=\"yy\"><a href=\"../yyxx/YYKSSEAR.aspx?wid=" + wid + "&openid=" + HttpUtility.UrlEncode(openid).Replace("'", "%27") + "\">手机预约</a></li>";
                    BottomMenu += "<li class=\"dh\"><span onclick=\"javascript:location.href='../../index.aspx?wid=86'\">微官网</span></li>";
                    GetDeptList(GetAllKS());
                }
            }
        }

        protected DataTable GetAllKS()
        {
            // Only departments whose xhs is not '0' and whose ghf_pt is non-empty are listed; the
            // lookup uses the fixed value 3 as the second argument instead of wid.
            string getzsksql = " SELECT * FROM YY_KSBMK WHERE xhs!='0' and ghf_pt!=''  ";
            DataTable getksdt = DbHelperSQL.QueryHIS(getzsksql, 3, "HIS").Tables[0];
            return getksdt;
        }
        //获取科室列表
        protected void GetDeptList(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each department becomes one item whose data-href carries its id as kscode
                    // and its name as ksname; the name is also the visible text, and neither value
                    // is encoded.
                    InfoList += @" <li class=""ui-border-t"" data-href=""CardsSel.aspx?kscode=" + dt.Rows[i]["id"].ToString() + @"&ksname="+dt.Rows[i]["name"].ToString()+@"&wid="+wid+@"&openid="+HttpUtility.UrlEncode(openid).Replace("'", "%27")+@""">"+dt.Rows[i]["name"].ToString();
                }
            }
            else
            {
                // With no matching departments, a single placeholder item with a "#" link is shown
                // instead.
                InfoList += "<li class=\"ui-border-t\" data-href=\"#\"><font color=\"#63B8FF\">[没有任何记录，请联系医院门诊部]</font></li>";
            }
        }


    }
}

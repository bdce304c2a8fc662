/*
 * Shows a WeChat visitor's package usage as table rows. After OnlyWeiXinLook, Page_Load reads wid,
 * id and the openid from the request. If openid is empty or wid is zero, it sets a status of "-1"
 * and an error text in hidden fields and returns without binding. Otherwise bindData queries
 * wx_ucard_vippackageuse for that account and openid. It writes one row per record, with item
 * name, total times and remaining times, into the literal; when there are no records, it writes a
 * single placeholder row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.BLL;
using SelraDex.Model;
namespace SelraDex.Web.weixin.ucard
{
    public partial class tequan : WeiXinPage
    {
        protected string openid = "";  //微信openid
        protected int wid = 0;     //商家id
        protected int degreeNum = 0;
        protected int uid = 0;
        protected string detailStr = "";
        protected int id = 0;
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();

        protected void Page_Load(object sender, EventArgs e)
        {
            //不容许电脑访问
            OnlyWeiXinLook();

            //商家编号
            wid = MyCommFun.RequestInt("wid");
            SelraDex.Model.wx_userweixin modelwx = this.bll.GetModel(this.wid);

            id = MyCommFun.RequestInt("id");

            openid = MyCommFun.RequestOpenid();

            // Both values must be present; the hidden status and message are the only output in
            // that case.
            if (openid == "" || wid == 0)
            {
                hidStatus.Value = "-1";
                hidErrInfo.Value = "参数错误";
                return;
            }
            bindData();
        }
      

        //绑定列表
        private void bindData()
        {

            StringBuilder stb = new StringBuilder("");
            // wid is an int and is joined into the SQL text, while openid is passed as a
            // parameter.
            DataTable dt = DbHelperSQL.Query("select * from wx_ucard_vippackageuse where wid=" + wid + "and wxid=@wxid", new SqlParameter("@wxid", openid)).Tables[0];

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each record becomes one row of three cells in the order item name, total
                    // times, remaining times.
                    stb.Append("<tr>" +
                            "<td>" + dt.Rows[i]["itemName"].ToString() + "</td>  " +
                            "<td>" + dt.Rows[i]["allTimes"].ToString() + "</td> " +
                            "<td>" + dt.Rows[i]["leftTimes"].ToString() + "</td>  " +
                        "</tr>");
                }
                litXFStr.Text = stb.ToString();
            }

            else
            {
                // When there are no records, a single row with the same three columns is written,
                // so the table keeps its shape.
                litXFStr.Text = stb.Append("<tr>" +
                            "<td>无用户数据</td>  " +
                            "<td>无用户数据</td> " +
                            "<td>无用户数据</td>  " +
                        "</tr>").ToString();
            }

           
        }
        

    }
}

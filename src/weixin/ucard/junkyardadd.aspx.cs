/*
 * WeChat page that lists the points-shop items of the account given by wid as HTML table rows in
 * litXFStr, with the lowest points requirement first. Page_Load calls OnlyWeiXinLook before
 * anything else. It then reports a missing openid or a wid of 0 through the hidden fields instead
 * of querying.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.Web.UI;


namespace SelraDex.Web.weixin.ucard
{
    public class jifenduihuan1 : WeiXinPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidStatus;
        protected global::System.Web.UI.WebControls.HiddenField hidErrInfo;
        protected global::System.Web.UI.WebControls.Image imgTopPic;
        protected global::System.Web.UI.WebControls.Literal litXFStr;

        protected string openid = "";
        protected int wid = 0;
        protected int degreeNum = 0;
        protected int uid = 0;
        protected string detailStr = "";//积分数据列表
        protected int id=0;
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();

        protected void Page_Load(object sender, EventArgs e)
        {           
            OnlyWeiXinLook();
            wid = MyCommFun.RequestInt("wid");
            SelraDex.Model.wx_userweixin model = bll.GetModel(wid);

            id = MyCommFun.RequestInt("id");
            openid = MyCommFun.RequestOpenid();//openid
            // hidStatus is set to -1 and hidErrInfo gets the error text. bindData is skipped, so
            // no rows are built.
            if (openid == "" || wid == 0 ) {
                hidStatus.Value = "-1";
                hidErrInfo.Value = "参数错误";
            }
            else
                bindData();
        }

        private void bindData()
        {
            StringBuilder sb = new StringBuilder("");
            // wid is read again from the request rather than from the field. Only rows with
            // IsUsed=0 are listed, sorted by NeedIntegral ascending.
            DataTable dt = SelraDex.DBUtility.DbHelperSQL.Query("select * from wx_shop_integralShop where IsUsed=0 and wid=" + MyCommFun.RequestInt("wid") + " order by NeedIntegral").Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each row has three cells: the item name, the points it needs, and a fixed
                    // label saying it can be redeemed.
                    sb.Append("<tr><td>"+dt.Rows[i]["itemName"].ToString()+"</td>  <td>"+dt.Rows[i]["NeedIntegral"].ToString()+"</td> <td>可兑换</td>  </tr>");
                }
                litXFStr.Text = sb.ToString();
            }
            else
            {
                // With no matching items, one placeholder row fills all three cells.
                litXFStr.Text = sb.Append("<tr><td>无用户数据</td>  <td>无用户数据</td> <td>无用户数据</td>  </tr>").ToString();
            }          
        }
    }
}

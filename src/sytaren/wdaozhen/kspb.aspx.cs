using System;
using System.Data;
using System.Web;
using SelraDex.Common;

namespace SelraDex.Web.sytaren.wdaozhen
{
    /// <summary>
    /// 科室的专家排班（科室查询、专家门诊排班的科室链接到此）：一周各日出诊的专家，点开为专家介绍
    /// </summary>
    public partial class kspb : SelraDex.Web.weixin.WeiXinPage
    {
        static readonly string[] weekdays = { "", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六", "星期日" };
        public string ksmc = "";
        public string InfoList = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            OnlyWeiXinLook();
            ksmc = MyCommFun.QueryString("ksmc");
            int count = 0;
            DataTable dt = new BLL.YY_ZJPBB().GetWCodeList(MyCommFun.RequestInt("wid"), MyCommFun.RequestInt("ksid"), 100, 1, "", "riqi,id", ref count).Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                int riqi = MyCommFun.Obj2Int(row["riqi"]);
                InfoList += "<li data-href=\"ysdetail.aspx?ysid=" + row["zhuanjiaid"] + "\">" + (riqi >= 1 && riqi <= 7 ? weekdays[riqi] : "") + " " + HttpUtility.HtmlEncode(row["zjname"].ToString()) + "</li>";
            }
            if (InfoList == "")
            {
                InfoList = "<li data-href=\"#\">本科室暂无专家排班</li>";
            }
        }
    }
}

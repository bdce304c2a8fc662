/*
 * Page_Load reads ksid and riqi from the query on every request, because the submit handler saves
 * with them; the doctor and shift lists are built only on the first load. Doctors come from
 * BLL.YY_Person for the administrator's account and ksid. Shifts are those whose type matches the
 * ksid record's bclx. Submit checks Edit permission, validates the input, saves through
 * BLL.YY_YSPBB with the administrator's user_name, logs the action, and returns to
 * haoyuanshezhi.aspx.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using SelraDex.Common;

namespace SelraDex.Web.admin.yymanage
{
    /// <summary>
    /// 设一位医生在科室 ?ksid 星期 ?riqi 某班次的号源数（data.ashx 的号源表链到这里修改，号源设置页链到这里添加）
    /// </summary>
    public class haoyuanshezhiedit : UI.ManagePage
    {
        protected DropDownList ddlYs;
        protected DropDownList ddlBanci;
        protected TextBox txtHys;
        private int ksid, riqi;

        protected void Page_Load(object sender, EventArgs e)
        {
            ksid = MXRequest.GetQueryInt("ksid");
            riqi = MXRequest.GetQueryInt("riqi");
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_haoyuanshezhi", MXEnums.ActionEnum.View.ToString());
                foreach (DataRow dr in new BLL.YY_Person().GetList(GetWeiXinCode().id, ksid).Rows)
                {
                    ddlYs.Items.Add(new ListItem(dr["zjname"].ToString(), dr["id"].ToString()));
                }
                Model.YY_KSGL ks = new BLL.YY_KSGL().GetModel(ksid);
                int bclx;
                // When the record is missing or bclx is not an integer, type 0 is used. For
                // example, bclx "2" lists the shifts with BANCILEIXINGID=2, while "" lists type 0.
                foreach (DataRow dr in new BLL.YY_BANCI().GetList("BANCILEIXINGID=" + (ks != null && int.TryParse(ks.bclx, out bclx) ? bclx : 0)).Tables[0].Rows)
                {
                    ddlBanci.Items.Add(new ListItem(dr["BANCINAME"].ToString(), dr["BANCIID"].ToString()));
                }
                // The shift is matched by its displayed text, so sjd must equal a BANCINAME
                // exactly; when nothing matches, the list keeps its default selection.
                ListItem bc = ddlBanci.Items.FindByText(MXRequest.GetQueryString("sjd"));
                if (bc != null)
                {
                    bc.Selected = true;
                }
                // The doctor is matched by id value; an absent or unknown ysid leaves the first
                // doctor selected.
                ListItem ys = ddlYs.Items.FindByValue(MXRequest.GetQueryString("ysid"));
                if (ys != null)
                {
                    ys.Selected = true;
                }
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            ChkAdminLevel("weixin_haoyuanshezhi", MXEnums.ActionEnum.Edit.ToString());
            int hys;
            // A selection is required in both lists, and hys must parse as an integer of at least
            // zero. For example, "5" passes, while "-1", "abc" or an empty list is rejected.
            if (ddlYs.SelectedValue == "" || ddlBanci.SelectedValue == "" || !int.TryParse(txtHys.Text.Trim(), out hys) || hys < 0)
            {
                JscriptMsg("请选择医生、班次并填写号源数！", "", "Error");
                return;
            }
            new BLL.YY_YSPBB().Save(ksid, riqi, int.Parse(ddlYs.SelectedValue), ddlBanci.SelectedValue, hys, GetAdminInfo().user_name);
            // The log remark joins ksid, riqi, doctor, shift and count with "|".
            AddAdminLog(MXEnums.ActionEnum.Edit.ToString(), "设置号源:" + ksid + "|" + riqi + "|" + ddlYs.SelectedValue + "|" + ddlBanci.SelectedValue + "|" + hys);
            JscriptMsg("号源设置成功！", "haoyuanshezhi.aspx", "Success");
        }
    }
}

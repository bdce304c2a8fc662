/*
 * Admin page for viewing one appointment record and changing its status. Page_Load reads the
 * action and id from the query string on every request, so btnSubmit_Click sees the same mode on
 * postback. In edit mode it checks that the record exists through YY_YYJLB.GetModel. On the first
 * request it fills read-only fields through ShowInfo, which joins the record to its schedule row
 * for the department, date and doctor names. On submit, DoEdit reloads the record and writes the
 * dropdown status, the time and the admin name, unless the stored status is "1" or "2".
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.Web.UI;

namespace SelraDex.Web.admin.yymanage
{
    public partial class yuyueqiandaoedit : ManagePage
    {
        /// <summary>
        /// Defaults to Add and becomes Edit only when the query string's action equals the enum
        /// name exactly, since the comparison is case-sensitive.
        /// </summary>
        string action = MXEnums.ActionEnum.Add.ToString(); //操作类型
        int id; //类别Id
        protected int keshi_id = 0;
        protected SelraDex.Model.manager admin_info;
        protected void Page_Load(object sender, EventArgs e)
        {
            string _action = MXRequest.GetQueryString("action");
            id = MXRequest.GetQueryInt("id");
            if (!string.IsNullOrEmpty(_action) && _action == MXEnums.ActionEnum.Edit.ToString())
            {
                action = MXEnums.ActionEnum.Edit.ToString();

                // An id of 0 counts as a bad parameter in edit mode.
                if (id == 0)
                {
                    JscriptMsg("传输参数不正确！", "back", "Error");
                    return;
                }
                // This existence check runs on every request, including postbacks, before the
                // click handler.
                if (new SelraDex.BLL.YY_YYJLB().GetModel(id) == null)
                {
                    JscriptMsg("排班信息不存在或已被删除！", "back", "Error");
                    return;
                }
            }
            if (!Page.IsPostBack)
            {
                // Only the View right is checked here; btnSubmit_Click checks its own right before
                // writing.
                ChkAdminLevel("weixin_yuyuepaiban", MXEnums.ActionEnum.View.ToString()); //检查权限

                if (action == MXEnums.ActionEnum.Edit.ToString()) //修改类型
                {
                    // The form is filled only on the first load, so on postback the posted
                    // dropdown choice is not overwritten by the stored value.
                    ShowInfo(id);
                }
            }
        }

        #region 赋值操作=================================
        private void ShowInfo(int _id)
        {


            SelraDex.BLL.YY_YYJLB bll = new SelraDex.BLL.YY_YYJLB();

            // The CASE turns codes '0' to '3' into labels, and any other code yields NULL. In that
            // case no branch below matches and the dropdown keeps its default item.
            string sqlyy = @"  SELECT     a.id, a.yyxh, (select ksmc from YY_KSGL where id=b.ksid)  as 'ksmingcheng' ,b.shijian,(select zjname from YY_Person where id=b.ysid) as'zjname', a.yyshijian,a.cardno, a.cardname, a.lxdh, 
                      a.openid, 
 case  a.yystatus when '0' then '预约' 
 when '1' then '确认' 
 when '2' then '付费'
 when '3' then '取消' end as 'yystatus', a.remark, a.confirmshijian, a.confirmperson
FROM         dbo.YY_YYJLB as a,YY_YYXXB as b where a.yyxxid=b.id and a.id='" + _id + "'";

            DataTable dtyy = DbHelperSQL.Query(sqlyy).Tables[0];
            // With no row, for example when the inner join finds no YY_YYXXB row, the controls
            // stay empty.
            if (dtyy.Rows.Count > 0)
            {
                hidid.Value = dtyy.Rows[0]["id"].ToString();
                txtriqi.Text = dtyy.Rows[0]["shijian"].ToString();
                txtksid.Text = dtyy.Rows[0]["ksmingcheng"].ToString();
                txtysid.Text = dtyy.Rows[0]["zjname"].ToString();
                txtshijian.Text = dtyy.Rows[0]["yyshijian"].ToString();
                txtriqi.Text = dtyy.Rows[0]["shijian"].ToString();
                txtcardno.Text = dtyy.Rows[0]["cardno"].ToString();
                txthzxm.Text = dtyy.Rows[0]["cardname"].ToString();
                txtlxdh.Text = dtyy.Rows[0]["lxdh"].ToString();
                txtriqi.Text = dtyy.Rows[0]["shijian"].ToString();
                txtriqi.Text = dtyy.Rows[0]["shijian"].ToString();

                // The labels are mapped back to codes; for example, a stored '1' becomes '确认' in
                // the query and selects value "1" here.
                if (dtyy.Rows[0]["yystatus"].ToString() == "预约")
                {
                    ddlYyzt.SelectedValue = "0";
                }
                if (dtyy.Rows[0]["yystatus"].ToString() == "确认")
                {
                    ddlYyzt.SelectedValue = "1";
                }
                if (dtyy.Rows[0]["yystatus"].ToString() == "付费")
                {
                    ddlYyzt.SelectedValue = "2";
                }
                if (dtyy.Rows[0]["yystatus"].ToString() == "取消")
                {
                    ddlYyzt.SelectedValue = "3";
                }
                // Confirmed or paid records lock the dropdown, and DoEdit applies the same rule on
                // the server from the stored value.
                if (dtyy.Rows[0]["yystatus"].ToString() == "确认" || dtyy.Rows[0]["yystatus"].ToString() == "付费")
                {
                    ddlYyzt.Enabled = false;
                }
            }

        }
        #endregion

        #region 增删改操作===============================
        /// <summary>
        /// Builds a schedule model holding only wid and add_time, and returns false when Exists
        /// reports a match, when Add fails or when anything throws.
        /// </summary>
        private bool DoAdd()
        {
            try
            {
                SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
                SelraDex.Model.YY_KSPBB model = new SelraDex.Model.YY_KSPBB();
                SelraDex.BLL.YY_KSPBB bll = new SelraDex.BLL.YY_KSPBB();
                model.wid = wxmodel.id;
                model.add_time = DateTime.Now.ToString();

                if (bll.Exists(model))
                {
                    return false;
                }
                else
                {
                    if (bll.Add(model))
                    {
                        AddAdminLog(MXEnums.ActionEnum.Add.ToString(), "添加排班信息信息:" + model.keshiid + model.riqi); //记录日志
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Reloads the record from the database instead of using form values, so the status rule is
        /// checked against what is stored.
        /// </summary>
        private bool DoEdit(int _id)
        {
            SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
            // The admin record supplies both confirmperson and the log text.
            admin_info = GetAdminInfo(); //取得管理员
            try
            {
                SelraDex.BLL.YY_YYJLB bll = new SelraDex.BLL.YY_YYJLB();
                SelraDex.Model.YY_YYJLB modelyy = bll.GetModel(_id);

                // A stored status of "1" or "2" blocks the change even if the dropdown was
                // re-enabled in the browser, and the caller then also reports failure.
                if (modelyy.yystatus == "1" || modelyy.yystatus == "2")
                {
                    JscriptMsg("预约签到状态不允许修改！", "", "Error");
                    return false;
                }
                modelyy.yystatus = ddlYyzt.SelectedValue.ToString();
                // Each successful save overwrites the confirmation time and person with the
                // current ones.
                modelyy.confirmshijian = DateTime.Now.ToString();
                modelyy.confirmperson = admin_info.user_name;

                if (bll.Update(modelyy))
                {
                    AddAdminLog(MXEnums.ActionEnum.Edit.ToString(), "预约签到状态更改成功:" + modelyy.id + "|" + admin_info.user_name); //记录日志
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
        #endregion

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // The edit and add branches check different permission keys before doing any write.
            if (action == MXEnums.ActionEnum.Edit.ToString()) //修改
            {
                ChkAdminLevel("weixin_yuyuepaiban", MXEnums.ActionEnum.Edit.ToString()); //检查权限
                if (!DoEdit(id))
                {
                    JscriptMsg("修改后的号源数不能小于已经预约的数量！", "", "Error");
                }
                else
                {
                    JscriptMsg("预约签到状态更改成功！", "yuyueqiandao.aspx", "Success");
                }
            }
            else
            {
                ChkAdminLevel("weixin_keshipaiban", MXEnums.ActionEnum.Add.ToString()); //检查权限
                if (!DoAdd())
                {
                    JscriptMsg("排班信息已经存在或者发生其他错误！", "", "Error");
                }
                else
                {
                    JscriptMsg("添加专家信息成功！", "yuyuepaiban.aspx", "Success");
                }
            }
        }



    }
}

/*
 * Edits one article row per WeChat account. On the first non-postback load in Edit mode, it finds
 * the dt_article row whose wid is the current account's id and whose call_index is 'qyjj', and
 * fills the title, image and content controls from it. On submit in Edit mode it repeats that
 * lookup. It then updates the found row through DoEdit, or inserts a new one through DoAdd when
 * none matches. Any other action always inserts. Both success paths send the browser back to this
 * page with action=Edit, so the next load shows the saved row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.Common;
using SelraDex.DBUtility;//Please add references

namespace SelraDex.Web.admin.article
{
    public partial class CompanyInfo : SelraDex.Web.UI.ManagePage
    {
        /// <summary>
        /// Set from the query string when the page object is built for each request, so
        /// btnSubmit_Click can read the mode on a postback.
        /// </summary>
        private string action = MXRequest.GetQueryString("action"); //操作类型
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // A local copy that hides the field and holds the same value. The form is filled
                // only on the first request, so a postback keeps whatever the user typed, which
                // view state carries.
                string action = MXRequest.GetQueryString("action");
                if (action == MXEnums.ActionEnum.Edit.ToString())
                {
                    SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
                    // The row is matched by account id plus the fixed call_index 'qyjj', which
                    // DoAdd also writes. If several rows match, only Rows[0] is used here and in
                    // btnSubmit_Click.
                    DataTable dtarticle = DbHelperSQL.Query("select * from dt_article where wid=" + wxmodel.id + " and call_index='qyjj'").Tables[0];
                    if (dtarticle.Rows.Count > 0)
                    {
                        // When no row matches, the controls stay empty, so a first visit shows a
                        // blank form that the first save turns into an insert.
                        ShowInfo(Convert.ToInt32(dtarticle.Rows[0]["id"].ToString()));
                    }
                }
            }
        }
        #region 赋值操作=================================
        /// <summary>
        /// Loads the article by its primary key and copies only the title, image URL and content
        /// into the form. The fixed fields set by DoAdd and DoEdit are never shown.
        /// </summary>
        private void ShowInfo(int _id)
        {
            SelraDex.Model.article model = new SelraDex.Model.article();
            SelraDex.BLL.article bll = new SelraDex.BLL.article();
            model = bll.GetModel(_id);
            txtTitle.Text = model.title;  
            txtImgUrl.Text = model.img_url;           
            txtContent.Value = model.content;
        }
        #endregion

        #region 增/改操作=================================
        /// <summary>
        /// Builds a new article tied to the current account's id, with the same call_index that
        /// Page_Load and btnSubmit_Click search for, so a later Edit visit finds it. Returns true
        /// only when bll.Add yields a value above zero.
        /// </summary>
        private bool DoAdd()
        {
            SelraDex.Model.wx_userweixin model = GetWeiXinCode();
            bool result = false;
            SelraDex.Model.article model2 = new SelraDex.Model.article();
            SelraDex.BLL.article bll = new SelraDex.BLL.article();
            model2.channel_id = 5;
            model2.category_id = 2;
            model2.call_index = "qyjj";
            model2.title = txtTitle.Text.Trim();
            model2.link_url = "";
            model2.img_url = txtImgUrl.Text;
            model2.wid = model.id;
            // The summary is taken from the editor HTML through Utils.DropHTML with a length
            // argument of 255, while content keeps the full HTML.
            model2.zhaiyao = Utils.DropHTML(txtContent.Value, 255);
            model2.content = txtContent.Value;
            model2.sort_id = 99;
            model2.status = 1;
            model2.is_msg = 0;
            model2.is_top = 0;
            model2.is_red = 0;
            model2.is_hot = 0;
            model2.is_slide = 0;
            model2.is_sys = 1;  
            model2.user_name = "";
            model2.add_time = DateTime.Now;           
            if (bll.Add(model2) > 0)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Reloads the stored row and overwrites it with the form values and the same fixed
        /// channel, category, sort and flag values as DoAdd. call_index is left as stored, so the
        /// row stays findable. Unlike DoAdd, it also saves custom fields and writes an admin log
        /// entry on success.
        /// </summary>
        private bool DoEdit(int _id)
        {
            bool result = false;
            SelraDex.Model.article model= new SelraDex.Model.article();
            SelraDex.BLL.article bll = new SelraDex.BLL.article();
            model = bll.GetModel(_id);
            model.channel_id = 5;
            model.category_id = 2;
            model.title = txtTitle.Text.Trim();
            model.link_url = "";
            model.content = txtContent.Value;
            model.img_url = txtImgUrl.Text;
            model.sort_id = 99;
            model.status = 1;
            model.is_msg = 0;
            model.is_top = 0;
            model.is_red = 0;
            model.is_hot = 0;
            model.is_slide = 0;
            model.is_sys = 1;
            model.user_name = "";
            // The current time is turned into a string and parsed back, so add_time is reset to
            // the moment of each edit.
            model.add_time = Utils.StrToDateTime(DateTime.Now.ToString());
            // Custom fields are collected for channel 5, the same channel id written to the row.
            model.fields = SetFieldValues(5);//自定义字段
            if (bll.Update(model))
            {
                //添加管理日志
                AddAdminLog(MXEnums.ActionEnum.Edit.ToString(), "修改单页内容:" + model.title);
                result = true;
            }
            return result;
        }
       
        /// <summary>
        /// For each attribute field defined for the channel, looks for a control named
        /// "field_control_" plus the field name and reads its value according to control_type.
        /// Fields whose control is not on the page are skipped. The result therefore holds only
        /// fields that have a matching control. A field name that appears twice in the list would
        /// make Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, string> SetFieldValues(int _channel_id)
        {           
            DataTable dt = new SelraDex.BLL.article_attribute_field().GetList(_channel_id, "").Tables[0];
            Dictionary<string, string> _fields = new Dictionary<string, string>();
            foreach (DataRow dr in dt.Rows)
            {
                switch (dr["control_type"].ToString())
                { 
                    case "single-text":
                    case "multi-text":
                    case "images":
                    case "number":
                        TextBox txtfield = this.FindControl("field_control_" + dr["name"].ToString()) as TextBox;
                        if (txtfield != null)
                        {
                            _fields.Add(dr["name"].ToString(), txtfield.Text.Trim());
                        }
                        break;
                    case "editor":
                        HtmlTextArea txtarea = this.FindControl("field_control_" + dr["name"].ToString()) as HtmlTextArea;
                        if (txtarea != null)
                        {
                            _fields.Add(dr["name"].ToString(), txtarea.Value);
                        }
                        break;
                    case "checkbox":
                        System.Web.UI.WebControls.CheckBox cb_checkbox = this.FindControl("field_control_" + dr["name"].ToString()) as System.Web.UI.WebControls.CheckBox;
                        if (cb_checkbox != null)
                        {
                            // A checkbox is stored as "1" when ticked and "0" when not, never as
                            // an empty value.
                            if (cb_checkbox.Checked)
                            {
                                _fields.Add(dr["name"].ToString(), "1");
                            }
                            else
                            {
                                _fields.Add(dr["name"].ToString(), "0");
                            }
                        }
                        break;
                    case "multi-radio":
                        System.Web.UI.WebControls.RadioButtonList rbtsex = this.FindControl("field_control_" + dr["name"].ToString()) as System.Web.UI.WebControls.RadioButtonList;
                        if (rbtsex != null)
                        {
                            _fields.Add(dr["name"].ToString(), rbtsex.SelectedValue);
                        }
                        break;
                    case "multi-checkbox":
                        System.Web.UI.WebControls.CheckBoxList cbl_checkbox = this.FindControl("field_control_" + dr["name"].ToString()) as System.Web.UI.WebControls.CheckBoxList;
                        if (cbl_checkbox != null)
                        {
                            System.Text.StringBuilder sbvalue = new System.Text.StringBuilder();
                            for (int i = 0; i < cbl_checkbox.Items.Count; i++)
                            {
                                if (cbl_checkbox.Items[i].Selected)
                                {
                                    // A comma inside an item value is replaced with a full-width
                                    // comma, so it cannot split the comma-joined list. For
                                    // example, selected values "a,b" and "c" build "a，b,c,", and
                                    // DelLastComma then removes the trailing comma.
                                    sbvalue.Append(cbl_checkbox.Items[i].Value.Replace(',', '，') + ",");
                                }
                            }
                            _fields.Add(dr["name"].ToString(), Utils.DelLastComma(sbvalue.ToString()));
                        }
                        break;
                    // A control type not listed adds nothing to the dictionary.
                    default:
                        break;
                }
            }
            return _fields;
        }
        #endregion

        /// <summary>
        /// In Edit mode, the existing row is updated, or a new one is added if none is found. In
        /// any other mode the row is always added.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (action == MXEnums.ActionEnum.Edit.ToString())//修改
            {
                SelraDex.Model.wx_userweixin wxmodel = GetWeiXinCode();
                DataTable dtarticle = DbHelperSQL.Query("select * from dt_article where wid=" + wxmodel.id + " and call_index='qyjj'").Tables[0];
                // When the Edit lookup finds no row, the else-if branch below falls through to
                // DoAdd, so the first save in Edit mode creates the row.
                if (dtarticle.Rows.Count > 0)
                {
                    if (!DoEdit(Convert.ToInt32(dtarticle.Rows[0]["id"].ToString())))
                    {
                        JscriptMsg("保存过程中发生错误啦！", "", "Error");
                        return;
                    }
                    else
                    {
                        JscriptMsg("修改信息成功！", "CompanyInfo.aspx?action="+MXEnums.ActionEnum.Edit.ToString()+"", "Success");
                        return;
                    }
                }
                else if (!DoAdd())
                {
                    JscriptMsg("保存过程中发生错误啦！", "", "Error");
                    return;
                }
                else
                {
                    JscriptMsg("添加信息成功！", "CompanyInfo.aspx?action=" + MXEnums.ActionEnum.Edit.ToString() + "", "Success");
                    return;
                }
            }
            else
            {
                // With any action other than Edit, including none, a row is inserted without first
                // checking whether one already exists for the account.
                if (!DoAdd())
                {
                    JscriptMsg("保存过程中发生错误啦！", "", "Error");
                    return;
                }
                else
                {
                    JscriptMsg("添加信息成功！", "CompanyInfo.aspx?action=" + MXEnums.ActionEnum.Edit.ToString() + "", "Success");
                    return;
                }
            }
        }
    }
}

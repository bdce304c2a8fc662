/*
 * Adds or edits one image-text reply item under the reply rule rid, together with the article that
 * the item links to. Page_Load requires rid and, in Edit mode, the id of an existing
 * wx_requestRuleContent row. ShowInfo fills the form from that row and from the article whose id
 * follows "aid=" in the row's detailUrl. On submit, btnSubmit_Click recovers that article id into
 * hidartid, DoAdd saves the article and records a new id in newArtId, and the rule content row is
 * then written with a detailUrl pointing at the article. The handler relies on action, id and rid
 * having been set by Page_Load first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;

namespace SelraDex.Web.admin.news
{
    public partial class neweditkf : UI.ManagePage
    {
        /// <summary>
        /// Defaults to Add. Page_Load switches it to Edit only when the query asks for it, and the
        /// other methods compare it against the literal "Add".
        /// </summary>
        private string action = MXEnums.ActionEnum.Add.ToString();
        public int rid = 0;
        /// <summary>
        /// Id of the wx_requestRuleContent row. It stays 0 in Add mode, which makes btnSubmit_Click
        /// insert rather than update.
        /// </summary>
        private int id = 0;
        private SelraDex.BLL.wx_requestRuleContent rcBll = new SelraDex.BLL.wx_requestRuleContent();
        private SelraDex.BLL.article bll = new SelraDex.BLL.article();
        /// <summary>
        /// DoAdd sets this to the id returned for a newly added article, so btnSubmit_Click can put
        /// it into detailUrl.
        /// </summary>
        private int newArtId = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            string _action = Common.MXRequest.GetQueryString("action");
            rid = Common.MyCommFun.RequestInt("rid");
            // A rid of 0 stops the page before any mode handling, in both Add and Edit.
            if (rid == 0)
            {
                JscriptMsg("传输参数不正确！", "back", "Error");
                return;
            }
            if (!string.IsNullOrEmpty(_action) && _action == MXEnums.ActionEnum.Edit.ToString())
            {
                action = MXEnums.ActionEnum.Edit.ToString();
                // Edit mode needs a numeric id that still exists; otherwise the page shows an
                // error and returns.
                if (!int.TryParse(Request.QueryString["id"], out id))
                {
                    JscriptMsg("传输参数不正确！", "back", "Error");
                    return;
                }
                if (!rcBll.Exists(id))
                {
                    JscriptMsg("记录不存在或已被删除！", "back", "Error");
                    return;
                }
            }
            // The form is filled only on first load, so posted values are not overwritten before
            // the submit handler reads them.
            if (Page.IsPostBack == false)
            {
                if (action == MXEnums.ActionEnum.Edit.ToString())
                {
                    ShowInfo(id);

                }

            }
        }

        private void ShowInfo(int id)
        {
            // txtTitle shows rContent and txtContent shows rContent2. seq is read through .Value,
            // so the row must have a sort value.
            SelraDex.Model.wx_requestRuleContent writemodel = rcBll.GetModel(id);
            txtTitle.Value = writemodel.rContent;

            txtImgUrl.Text = writemodel.picUrl;
            txtContent.Value = writemodel.rContent2;
            txtSortId.Text = writemodel.seq.Value.ToString();
            // The article id is the text after the first "aid=" in detailUrl. For example,
            // "content.aspx?wid=3&aid=57" sets p just past "aid=" and gives hidartid "57".
            int p = writemodel.detailUrl.IndexOf("aid=") + 4;
            hidartid.Value = writemodel.detailUrl.Substring(p, writemodel.detailUrl.Length - p);
            SelraDex.Model.article model = bll.GetModel(System.Convert.ToInt32(hidartid.Value.ToString()));
            txtMainContent.Value = model.content;
        }
        #region 设置自定义属性值=========================
        /// <summary>
        /// Collects custom attribute values for a channel. For each field row from
        /// article_attribute_field, it looks up the control named "field_control_" plus the field
        /// name and reads that control according to control_type. Fields whose control is not on
        /// the page, or whose type is not listed, are left out. Dictionary.Add throws if two rows
        /// share a name.
        /// </summary>
        private Dictionary<String, String> SetFieldValues(int _channel_id)
        {

            DataTable ds = new BLL.article_attribute_field().GetList(_channel_id, "").Tables[0];
            Dictionary<String, String> fieldValues = new Dictionary<string, string>();
            //查找自定义项目是否已经添加到页面
            foreach (DataRow dr in ds.Rows)
            {
                switch (dr["control_type"].ToString())
                {
                    case "single-text":
                        TextBox ctl10 = this.FindControl("field_control_" + dr["name"].ToString()) as TextBox;
                        if (ctl10 != null)
                        {
                            fieldValues.Add(dr["name"].ToString(), ctl10.Text.Trim());
                        }
                        break;
                    case "multi-text":
                        TextBox ctl2 = this.FindControl("field_control_" + dr["name"].ToString()) as TextBox;
                        if (ctl2 != null)
                        {
                            fieldValues.Add(dr["name"].ToString(), ctl2.Text.Trim());
                        }
                        break;
                    case "editor":
                        HtmlTextArea ctl3 = this.FindControl("field_control_" + dr["name"].ToString()) as HtmlTextArea;
                        if (ctl3 != null)
                        {
                            fieldValues.Add(dr["name"].ToString(), ctl3.Value);
                        }
                        break;
                    case "images":
                        TextBox ctl4 = this.FindControl("field_control_" + dr["name"].ToString()) as TextBox;
                        if (ctl4 != null)
                        {
                            fieldValues.Add(dr["name"].ToString(), ctl4.Text.Trim());
                        }
                        break;
                    case "number":
                        TextBox ctl5 = this.FindControl("field_control_" + dr["name"].ToString()) as TextBox;
                        if (ctl5 != null)
                        {
                            fieldValues.Add(dr["name"].ToString(), ctl5.Text.Trim());
                        }
                        break;
                    // A checkbox is stored as "1" when checked and "0" otherwise.
                    case "checkbox":
                        CheckBox ctl6 = this.FindControl("field_control_" + dr["name"].ToString()) as CheckBox;
                        if (ctl6 != null)
                        {
                            if (ctl6.Checked)
                            {
                                fieldValues.Add(dr["name"].ToString(), "1");
                            }
                            else
                            {
                                fieldValues.Add(dr["name"].ToString(), "0");
                            }
                        }
                        break;
                    case "multi-radio":
                        RadioButtonList ctl7 = this.FindControl("field_control_" + dr["name"].ToString()) as RadioButtonList;
                        if (ctl7 != null)
                        {
                            fieldValues.Add(dr["name"].ToString(), ctl7.SelectedValue);
                        }
                        break;
                    case "multi-checkbox":
                        CheckBoxList ctl8 = this.FindControl("field_control_" + dr["name"].ToString()) as CheckBoxList;
                        if (ctl8 != null)
                        {
                            StringBuilder sb = new StringBuilder();
                            for (int i = 0; i < ctl8.Items.Count; i++)
                            {
                                if (ctl8.Items[i].Selected)
                                {
                                    // Commas inside an option value become full-width commas, so
                                    // the ASCII comma stays a clean separator. For example,
                                    // selecting "a" and "b,c" builds "a,b，c,", which becomes
                                    // "a,b，c" once the trailing comma is removed.
                                    sb.Append(ctl8.Items[i].Value.Replace(',', '，') + ",");
                                }

                            }
                            fieldValues.Add(dr["name"].ToString(), Utils.DelLastComma(sb.ToString()));
                        }
                        break;
                    default:
                        break;
                }
            }
            return fieldValues;
        }

        #endregion

        /// <summary>
        /// Saves the article behind the reply item and returns true on success. In Edit mode it
        /// loads the article whose id is in hidartid, and returns false when that article is
        /// missing or its wid differs from the current WeChat account id. Title, image, summary,
        /// content and sort order come from the form in both modes; only Add sets the fixed
        /// channel, category, flags and custom fields.
        /// </summary>
        private bool DoAdd()
        {
            SelraDex.Model.wx_userweixin writemodel = GetWeiXinCode();
            bool result = false;
            SelraDex.Model.article model = action == "Add" ? new SelraDex.Model.article() : bll.GetModel(Convert.ToInt32(hidartid.Value));
            if (action != "Add" && (model == null || model.wid != writemodel.id))
            {
                return false;
            }
            model.title = txtTitle.Value.Trim();
            model.img_url = txtImgUrl.Text;

            model.zhaiyao = txtContent.Value;
            model.content = txtMainContent.Value;
            // A sort value that is not an integer is replaced by the 99 passed as the default.
            model.sort_id = Utils.StrToInt(txtSortId.Text.Trim(), 99);
            if (action == "Add")
            {
                model.channel_id = 1;
                model.category_id = 401;
                model.link_url = "";
                // call_index keeps the rule id as text, which ties the new article to its reply
                // rule.
                model.call_index = rid.ToString();
                model.wid = writemodel.id;
                model.status = 0;
                model.is_msg = 0;
                model.is_top = 0;
                model.is_red = 0;
                model.is_hot = 0;
                model.is_slide = 0;
                model.is_sys = 1;
                model.user_name = "admin";
                model.add_time = Utils.StrToDateTime(DateTime.Now.ToString());

                //读取自定义属性
                model.fields = SetFieldValues(5);
            }
            if (txtImgUrl.Text.Trim() == "")
            {
                model.img_url = txtImgUrl.Text;
            }
            if (action == "Add")
            {
                // Add counts as a success only when the returned id is positive, and that id is
                // kept in newArtId.
                newArtId = bll.Add(model);
                if (newArtId > 0)
                {
                    result = true;
                }
            }
            else
            {
                // The update uses the id from hidartid, the same id whose wid was checked above.
                model.id = Convert.ToInt32(hidartid.Value);
                if (bll.Update(model))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 提交保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // In Edit mode the article id is taken again from the stored detailUrl, not from the
            // posted hidden field, before DoAdd reads hidartid.
            if (action != "Add")
            {
                string url = rcBll.GetModel(id).detailUrl;
                hidartid.Value = url.Substring(url.IndexOf("aid=") + 4);
            }
            if (!DoAdd())
            {
                JscriptMsg("保存过程中发生错误！", "", "Error");
                return;
            }
            // artid comes from DoAdd's insert in Add mode and from detailUrl in Edit mode.
            int artid = 0;
            SelraDex.Model.article artmodel = new SelraDex.Model.article();
            if (action == "Add")
            {
                artid = newArtId;
            }
            else
            {
                artid = Convert.ToInt32(hidartid.Value);
            }

            SelraDex.Model.manager adminModel = GetAdminInfo();
            SelraDex.Model.wx_requestRuleContent model = new SelraDex.Model.wx_requestRuleContent();
            // Editing starts from the stored row, so fields not set below keep their values. A new
            // row gets rid, the admin id and the creation time.
            if (id != 0)
            {
                model = rcBll.GetModel(id);
            }
            if (id == 0)
            {
                model.rId = rid;
                model.uId = adminModel.id;
                model.createDate = DateTime.Now;
            }
            model.rContent = txtTitle.Value.Trim();
            model.picUrl = txtImgUrl.Text;
            model.rContent2 = txtContent.Value.Trim();
            // Every save, whether add or edit, resets remark to "未发送".
            model.remark = "未发送";
            SelraDex.Model.wx_userweixin writemodel = GetWeiXinCode();
            // detailUrl is rebuilt on every save from the site root, the account id and the
            // article id. ShowInfo and btnSubmit_Click later read the article id back from its
            // aid= part.
            model.detailUrl = SelraDex.Common.MyCommFun.getWebSite() + "/content.aspx?wid=" + MyCommFun.ObjToStr(writemodel.id) + "&aid=" + artid;
            model.seq = Utils.StrToInt(txtSortId.Text.Trim(), 99);
            // extInt stores the WeChat account id.
            model.extInt = writemodel.id;
            if (id == 0)
            {
                int pResult = rcBll.Add(model);
                if (pResult > 0)
                {
                    // On success the page returns to the item list for the same rid.
                    JscriptMsg("添加图文回复内容信息成功！", "newslistkf.aspx?rid=" + rid, "Success");
                }
                else
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }
            }
            else
            {
                bool pResult = rcBll.Update(model);
                if (pResult)
                {
                    JscriptMsg("修改图文回复内容信息成功！", "newslistkf.aspx?rid="+rid, "Success");
                }
                else
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }
            }
        }

    }
}

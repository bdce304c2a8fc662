/*
 * Adds or edits one news reply item under the reply rule given by rid, storing it twice: the full
 * text as an article record and a summary as a wx_requestRuleContent row that links to it.
 * Page_Load checks rid, and for action=Edit also checks the content id. On first load it fills the
 * department drop-down and, when editing, fills the form from the stored row. On submit,
 * btnSubmit_Click first saves the article through DoAdd, which leaves the article id in hidartid.
 * It then builds the rule-content row, whose detailUrl ends with aid=<article id>, and ShowInfo
 * and edit submits read that id back from there.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.BLL;
using System.Text;
using SelraDex.Templates;
using SelraDex.Model;
using SelraDex.DBUtility;
using LitJson;
using System.Collections.Generic;
using SelraDex.Web.UI;

namespace SelraDex.Web.admin.news
{
    /// <summary>
    /// 编辑微信图文信息
    /// </summary>
    public class newedit : SelraDex.Web.UI.ManagePage
    {
        protected HtmlForm form1;
        protected HiddenField hidartid;
        protected DropDownList ddlKSId;
        protected HtmlTextArea txtTitle;
        protected TextBox txtImgUrl;
        protected HtmlTextArea txtContent;
        protected HtmlTextArea txtMainContent;
        protected TextBox txtSortId;
        protected Button btnSubmit;

        /// <summary>
        /// Starts as Add and becomes Edit in Page_Load. Page fields are rebuilt on each request, so
        /// this value is recomputed from the query string on every postback too.
        /// </summary>
        private string action = SelraDex.Common.MXEnums.ActionEnum.Add.ToString();
        public int rid = 0;
        /// <summary>
        /// Content row id, set only in edit mode; zero means submit creates a new row.
        /// </summary>
        private int id = 0;
        SelraDex.BLL.wx_requestRuleContent rcBll = new SelraDex.BLL.wx_requestRuleContent();

        SelraDex.BLL.article bll = new SelraDex.BLL.article();
        protected void Page_Load(object sender, EventArgs e)
        {
            string _action = MXRequest.GetQueryString("action");

            rid = MyCommFun.RequestInt("rid");
            if (rid == 0)
            {
                // A zero rid shows an error and stops before anything is bound.
                JscriptMsg("传输参数不正确！", "back", "Error");
                return;
            }
            if (!string.IsNullOrEmpty(_action) && _action == SelraDex.Common.MXEnums.ActionEnum.Edit.ToString())
            {
                action = SelraDex.Common.MXEnums.ActionEnum.Edit.ToString();
                // In edit mode the id must parse and the row must exist; otherwise an error is
                // shown and the method returns with action still set to Edit.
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

            // Controls are filled only on the first GET, so posted values survive postbacks.
            if (!Page.IsPostBack)
            {
                this.TreeBind();
                if (action == SelraDex.Common.MXEnums.ActionEnum.Edit.ToString())
                {
                    ShowInfo(id);
                }
            }
        }

        //=================================================
        //编辑=============================================
        private void ShowInfo(int id)
        {
            SelraDex.Model.wx_requestRuleContent model = rcBll.GetModel(id);

            // Title, summary, image and sort order come from the rule-content row, while the main
            // body is read from the linked article.
            txtTitle.Value = model.rContent;
            txtImgUrl.Text = model.picUrl;
            txtContent.Value = model.rContent2;
            txtSortId.Text = model.seq.Value.ToString();

            // The article id is whatever follows the first aid= in detailUrl. For
            // .../content.aspx?wid=3&aid=57 the index lands on 5 and the substring is "57", which
            // must parse as an integer for the article lookup.
            int num = model.detailUrl.IndexOf("aid=") + 4;
            hidartid.Value = model.detailUrl.Substring(num, model.detailUrl.Length - num);
            SelraDex.Model.article model2;
            model2 = bll.GetModel(Convert.ToInt32(hidartid.Value.ToString()));
            txtMainContent.Value = model2.content;
        }
        private void TreeBind()
        {
            SelraDex.Model.wx_userweixin user = GetWeiXinCode();
            SelraDex.BLL.YY_HISKSBM ksbm = new SelraDex.BLL.YY_HISKSBM();
            // Departments are filtered by the current WeChat account id and ordered by code. Each
            // item shows the trimmed name and carries the code as its value, which submit saves
            // into extStr.
            DataTable dtksbm = ksbm.GetList("wid='"+user.id+"'  order by KSBM").Tables[0];
            ddlKSId.Items.Clear();
            foreach (DataRow row in dtksbm.Rows)
            {
                string itmes = row["KSBM"].ToString();
                string itmesName = row["KSMC"].ToString().Trim();

                ddlKSId.Items.Add(new ListItem(itmesName, itmes));
            }
        }

        //获取指定模型的字段控件信息
        private Dictionary<string, string> SetFieldValues(int _channel_id)
        {
            // Reads the attribute fields defined for the channel and collects a value for each
            // field whose control field_control_<name> is found with the expected type. Fields
            // without such a control are left out, and Dictionary.Add throws if two fields share a
            // name.
            DataTable dt = (new SelraDex.BLL.article_attribute_field()).GetList(_channel_id, "").Tables[0];
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (DataRow row in dt.Rows)
            {
                switch (row["control_type"].ToString())
                {
                    case "single-text":
                        {
                            TextBox tb = this.FindControl("field_control_" + row["name"].ToString()) as TextBox;
                            if (tb != null)
                            {
                                dic.Add(row["name"].ToString(), tb.Text.Trim());
                            }
                            break;
                        }
                    case "multi-text":
                        {
                            TextBox tb = this.FindControl("field_control_" + row["name"].ToString()) as TextBox;
                            if (tb != null)
                            {
                                dic.Add(row["name"].ToString(), tb.Text.Trim());
                            }
                            break;
                        }
                    case "editor":
                        {
                            HtmlTextArea txtedit = this.FindControl("field_control_" + row["name"].ToString()) as HtmlTextArea;
                            if (txtedit != null)
                            {
                                dic.Add(row["name"].ToString(), txtedit.Value);
                            }
                            break;
                        }
                    case "images":
                        {
                            TextBox tb = this.FindControl("field_control_" + row["name"].ToString()) as TextBox;
                            if (tb != null)
                            {
                                dic.Add(row["name"].ToString(), tb.Text.Trim());
                            }
                            break;
                        }

                    case "number":
                        {
                            TextBox tb = this.FindControl("field_control_" + row["name"].ToString()) as TextBox;
                            if (tb != null)
                            {
                                dic.Add(row["name"].ToString(), tb.Text.Trim());
                            }
                            break;
                        }
                    case "checkbox":
                        {
                            CheckBox cb = this.FindControl("field_control_" + row["name"].ToString()) as CheckBox;
                            if (cb != null)
                            {
                                // A checkbox field is stored as "1" when checked and "0"
                                // otherwise.
                                if (cb.Checked)
                                {
                                    dic.Add(row["name"].ToString(), "1");
                                }
                                else
                                {
                                    dic.Add(row["name"].ToString(), "0");
                                }
                            }
                            break;
                        }

                    case "multi-radio":
                        {
                            RadioButtonList rdl = this.FindControl("field_control_" + row["name"].ToString()) as RadioButtonList;
                            if (rdl != null)
                            {
                                dic.Add(row["name"].ToString(), rdl.SelectedValue);
                            }
                            break;
                        }


                    case "multi-checkbox":
                        {
                            CheckBoxList cbl = this.FindControl("field_control_" + row["name"].ToString()) as CheckBoxList;
                            if (cbl != null)
                            {
                                StringBuilder strValue = new StringBuilder();
                                for (int k = 0; k < cbl.Items.Count; k++)
                                {
                                    if (cbl.Items[k].Selected)
                                    {
                                        // Each selected value has any comma turned into a
                                        // full-width comma and is followed by ",", so the list can
                                        // be split back on ','. Choosing A and "B,C" builds
                                        // "A,B，C,", which is then passed through
                                        // Utils.DelLastComma.
                                        strValue.Append(cbl.Items[k].Value.Replace(',', '，') + ",");
                                    }
                                }
                                dic.Add(row["name"].ToString(), SelraDex.Common.Utils.DelLastComma(strValue.ToString()));
                            }
                            break;
                        }
                    default:
                        break;
                }

            }
            return dic;

        }


        /// <summary>
        /// Saves the form as an article in channel 1 and category 401, with rid in call_index, the
        /// account id in wid and extra fields from SetFieldValues(5). In Add mode the new id is
        /// written to hidartid; otherwise hidartid must already hold the id of the article to
        /// update. Returns true only when the add yields a positive id or the update succeeds.
        /// </summary>
        private bool DoAdd()
        {
            SelraDex.Model.wx_userweixin user = GetWeiXinCode();
            bool result = false;
            #region Model
            SelraDex.Model.article model0 = new SelraDex.Model.article();
            model0.channel_id = 1;
            model0.category_id = 401;
            model0.title = txtTitle.Value.Trim();
            model0.link_url = "";
            model0.img_url = txtImgUrl.Text;
            model0.call_index = rid.ToString();
            model0.wid = user.id;
            model0.zhaiyao = txtContent.Value;
            model0.content = txtMainContent.Value;
            // The sort text is converted with 99 passed as the fallback, the same fallback used
            // for the rule-content seq.
            model0.sort_id = SelraDex.Common.Utils.StrToInt(txtSortId.Text.Trim(), 99);
            model0.status = 0;
            model0.is_msg = 0;
            model0.is_top = 0;
            model0.is_red = 0;
            model0.is_hot = 0;
            model0.is_slide = 0;
            model0.is_sys = 1;
            model0.user_name = "admin";
            model0.add_time = SelraDex.Common.Utils.StrToDateTime(DateTime.Now.ToString());
            model0.fields = SetFieldValues(5);
            if (txtImgUrl.Text.Trim() == "")
            {
                model0.img_url = txtImgUrl.Text;
            }
            // "Add" is the text of ActionEnum.Add, which is the initial value of the action field.
            if (action == "Add")
            {
                int newId = bll.Add(model0);
                if (newId > 0)
                {
                    hidartid.Value = newId.ToString();
                    result = true;
                }
            }
            else
            {
                model0.id = Convert.ToInt32(hidartid.Value.ToString());
                if (bll.Update(model0))
                {
                    result = true;
                }
            }
            return result;
            #endregion
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // When editing, hidartid is reloaded from the text after the first aid= in the stored
            // detailUrl, so DoAdd updates the existing article rather than relying on the posted
            // hidden value.
            if (action != "Add")
            {
                string url = rcBll.GetModel(id).detailUrl;
                hidartid.Value = url.Substring(url.IndexOf("aid=") + 4);
            }
            //保存文章
            if (!DoAdd())
            {
                JscriptMsg("保存过程中发生错误！", "", "Error");
                return;
            }
            // Both branches read the article id from hidartid, which DoAdd set in Add mode and the
            // step above set in Edit mode.
            int artid = 0;
            SelraDex.Model.article model = new SelraDex.Model.article();
            if (action == "Add")
            {
                artid = Convert.ToInt32(hidartid.Value.ToString());
            }
            else
            {
                artid = Convert.ToInt32(hidartid.Value.ToString());
            }

            //保存图文信息
            #region Model
            SelraDex.Model.manager admin = GetAdminInfo();
            SelraDex.Model.wx_requestRuleContent model_c = new SelraDex.Model.wx_requestRuleContent();
            // An existing row is loaded so that fields not set here keep their stored values. Only
            // a new row gets rId, a uId from the signed-in manager and createDate.
            if (id != 0)
            {
                model_c = rcBll.GetModel(id);
            }
            if (id == 0)
            {
                model_c.rId = rid;
                model_c.uId = admin.id;
                model_c.createDate = DateTime.Now;
            }
            model_c.rContent = txtTitle.Value.Trim();
            model_c.picUrl = txtImgUrl.Text;
            model_c.rContent2 = txtContent.Value.Trim();
            // Every save marks the item 未发送, including edits of an item already sent;
            // newshistorykf lists only rows marked 已发送.
            model_c.remark = "未发送";
            SelraDex.Model.wx_userweixin userwx = GetWeiXinCode();
            // detailUrl takes the form <site>/content.aspx?wid=<account id>&aid=<article id>; wid
            // 3 and article 57 give .../content.aspx?wid=3&aid=57. ShowInfo and the edit branch
            // above depend on aid= being present.
            model_c.detailUrl = SelraDex.Common.MyCommFun.getWebSite() + "/content.aspx?wid=" + MyCommFun.ObjToStr(userwx.id) + "&aid=" + artid + "";
            model_c.seq = SelraDex.Common.Utils.StrToInt(txtSortId.Text.Trim(), 99);
            model_c.extInt = userwx.id;
            // extStr keeps the department code picked in the drop-down, and extstr3 keeps a copy
            // of the main body.
            model_c.extStr = ddlKSId.SelectedValue.ToString();
            model_c.extstr3 = txtMainContent.Value;
            #endregion
            // Add or update is chosen by id rather than action, and both success paths return to
            // newslist.aspx for the same rid.
            if (id == 0)
            {
                int reslut = rcBll.Add(model_c);
                if (reslut > 0)
                {
                    JscriptMsg("添加图文回复内容信息成功！", "newslist.aspx?rid=" + rid, "Success");
                }
                else
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }
            }
            else
            {
                bool reslut = rcBll.Update(model_c);
                if (reslut)
                {
                    JscriptMsg("修改图文回复内容信息成功！", "newslist.aspx?rid=" + rid, "Success");
                }
                else
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }
            }
        }

    }
}

/*
 * Edits one reply content record (wx_requestRuleContent) that belongs to the rule given by the rid
 * query value, together with an article that holds its full text. The two records are linked only
 * through the content's detailUrl, whose trailing "aid=" value is the article id. In Edit mode
 * Page_Load validates id, and ShowInfo then fills the form from both records. On submit,
 * btnSubmit_Click restores the article id, DoAdd inserts or updates the article, and the content
 * record is then saved with a detailUrl pointing at that article. The fields action, id,
 * newArticleId and hidartid carry state between these steps.
 */
namespace SelraDex.Web.admin.wxRule
{
    using System;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Collections.Generic;

	public class xinpinjieshao : SelraDex.Web.UI.ManagePage
	{
        protected HtmlForm form1;
        protected HiddenField hidartid;
        protected HtmlTextArea txtTitle;        
        protected TextBox txtImgUrl;
        protected HtmlTextArea txtContent;
        protected HtmlTextArea txtMainContent;       
        protected TextBox txtSortId;
        protected Button btnSubmit;
        /// <summary>
        /// Holds an ActionEnum name; it stays Add unless the action query value equals the Edit
        /// name.
        /// </summary>
        private string action = SelraDex.Common.MXEnums.ActionEnum.Add.ToString();
        public int rid = 0;
        /// <summary>
        /// Content record id; it stays 0 in Add mode, and btnSubmit_Click uses that 0 to choose
        /// insert over update.
        /// </summary>
        int id = 0;
        /// <summary>
        /// Set by DoAdd when a new article is inserted and read by btnSubmit_Click right after
        /// DoAdd to build detailUrl.
        /// </summary>
        int newArticleId = 0;
        public string type = "";
        SelraDex.BLL.wx_requestRuleContent rcBll = new SelraDex.BLL.wx_requestRuleContent();
        SelraDex.BLL.article bll = new SelraDex.BLL.article();
       

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Kept only so the success redirect can return to the list page filtered the same way.
            type = Request.QueryString["type"] ?? "";
            string _action = SelraDex.Common.MXRequest.GetQueryString("action");
            rid = SelraDex.Common.MyCommFun.RequestInt("rid");
            // A content record cannot exist without its rule, so a missing or zero rid ends
            // Page_Load with an error message.
            if (rid == 0)
            {
                JscriptMsg("传输参数不正确！", "back", "Error");
                return;
            }
            if (!string.IsNullOrEmpty(_action) && _action == SelraDex.Common.MXEnums.ActionEnum.Edit.ToString())
            {
                this.action = SelraDex.Common.MXEnums.ActionEnum.Edit.ToString();//修改类型
                // The id must parse as an integer and must exist before the form is filled or
                // saved in Edit mode.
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
            // Filling only on the first request keeps the values the user typed when the form
            // posts back.
            if (!Page.IsPostBack)
            { 
                if(action == SelraDex.Common.MXEnums.ActionEnum.Edit.ToString())
                { 
                    ShowInfo(id);
                }
            }
        }
		
        
        #region 赋值操作=================================	
		private void ShowInfo(int id)
		{
            SelraDex.Model.wx_requestRuleContent model = rcBll.GetModel(id);

            txtTitle.Value = model.rContent;
            txtImgUrl.Text = model.picUrl;
            txtContent.Value = model.rContent2;
            // seq is read through .Value, so this assumes the stored record has a sequence number.
            txtSortId.Text = model.seq.Value.ToString();

            // Everything after "aid=" is taken, so aid must be the last query value; for
            // ".../content.aspx?wid=3&aid=42" the hidden field gets "42".
            int index = model.detailUrl.IndexOf("aid=")+4;
            hidartid.Value = model.detailUrl.Substring(index, model.detailUrl.Length - index);

            // The article body is not stored on the content record, so it is loaded from the
            // linked article.
            SelraDex.Model.article model1 = bll.GetModel(Convert.ToInt32(hidartid.Value.ToString()));
            txtMainContent.Value = model1.content;
		}
        #endregion
        #region 前后台自定义字段操作=================================
        /// <summary>
        /// 设置字段值
        /// </summary>
        /// <param name="_channel_id">栏目ID</param>
        /// <returns>字段值集合</returns>
        private Dictionary<string, string> SetFieldValues(int _channel_id)
        {
            //初始化返回值
            DataTable dt = new SelraDex.BLL.article_attribute_field().GetList(_channel_id, "").Tables[0];

            // Each attribute row of the channel maps to a control named "field_control_" plus the
            // row's name; a row whose control is missing or of another type is skipped, an unknown
            // control_type adds nothing, and two rows with the same name make Add throw.
            Dictionary<string, string> field_values = new Dictionary<string, string>();
            //遍历通道下的所有字段
            foreach (DataRow dr in dt.Rows)
            {
                //根据字段类型
                switch (dr["control_type"].ToString())
                {
                    case "single-text":
                    case "multi-text":
                        TextBox _TextBox = this.FindControl("field_control_" + dr["name"].ToString()) as TextBox;
                        if (_TextBox != null)
                        {
                            field_values.Add(dr["name"].ToString(), _TextBox.Text.Trim());
                        }
                        break;
                    case "editor":
                        HtmlTextArea _HtmlTextArea = this.FindControl("field_control_" + dr["name"].ToString()) as HtmlTextArea;
                        if (_HtmlTextArea != null)
                        {
                            field_values.Add(dr["name"].ToString(), _HtmlTextArea.Value);
                        }
                        break;
                    case "images":
                    case "number":
                        TextBox _TextBox1 = this.FindControl("field_control_" + dr["name"].ToString()) as TextBox;
                        if (_TextBox1 != null)
                        {
                            field_values.Add(dr["name"].ToString(), _TextBox1.Text.Trim());
                        }
                        break;
                    case "checkbox":
                        CheckBox _CheckBox = this.FindControl("field_control_" + dr["name"].ToString()) as CheckBox;
                        if (_CheckBox != null)
                        {
                            // Checkbox fields are stored as "1" or "0" and never as empty.
                            if (_CheckBox.Checked)
                            {
                                field_values.Add(dr["name"].ToString(), "1");
                            }
                            else
                            {
                                field_values.Add(dr["name"].ToString(), "0");
                            }
                        }
                        break;
                    case "multi-radio":
                        RadioButtonList _RadioButtonList = this.FindControl("field_control_" + dr["name"].ToString()) as RadioButtonList;
                        if (_RadioButtonList != null)
                        {
                            field_values.Add(dr["name"].ToString(), _RadioButtonList.SelectedValue);
                        }
                        break;
                    case "multi-checkbox":
                        CheckBoxList _CheckBoxList = this.FindControl("field_control_" + dr["name"].ToString()) as CheckBoxList;
                        if (_CheckBoxList != null)
                        {
                            StringBuilder _str = new StringBuilder();
                            for (int i = 0; i < _CheckBoxList.Items.Count; i++)
                            {
                                if (_CheckBoxList.Items[i].Selected)
                                {
                                    // Commas inside a value become full-width commas so that the
                                    // plain comma stays the only separator; selected values "a,b"
                                    // and "c" build "a，b,c," before DelLastComma is applied.
                                    _str.Append(_CheckBoxList.Items[i].Value.Replace(',', '，') + ",");
                                }
                            }
                            field_values.Add(dr["name"].ToString(), SelraDex.Common.Utils.DelLastComma(_str.ToString()));
                        }
                        break;
                }
            }
            return field_values;
        }
        #endregion


        #region 更新操作=================================
        /// <summary>
        /// 执行添加操作
        /// </summary>
        /// <returns></returns>
        private bool DoAdd()
        {
            // The current account's id becomes the article's wid, which ties the article to that
            // account.
            SelraDex.Model.wx_userweixin modelw = GetWeiXinCode();

            bool result = false;
            SelraDex.Model.article model = new SelraDex.Model.article();
            // The channel id must match the 5 passed to SetFieldValues below, or the custom fields
            // would come from another channel.
            model.channel_id = 5;
            model.category_id = 2;//默认在新品介绍 新闻公告

            model.title = txtTitle.Value.Trim();
            model.link_url = "";
            model.img_url = txtImgUrl.Text;

            
            // The rule id is kept on the article as text in call_index.
            model.call_index = rid.ToString();
            model.wid = modelw.id;
            
            model.zhaiyao = txtContent.Value;
            model.content = txtMainContent.Value;
            model.sort_id = SelraDex.Common.Utils.StrToInt(txtSortId.Text.Trim(), 99);

            model.status = 0;
            model.is_msg = 0;
            model.is_top = 0;
            model.is_red = 0;
            model.is_hot = 0;
            model.is_slide = 0;
            model.is_sys = 1;

            model.user_name = "admin";
            model.add_time = SelraDex.Common.Utils.StrToDateTime(DateTime.Now.ToString());

            //自定义字段的数据
            model.fields = SetFieldValues(5);

            if (txtImgUrl.Text.Trim() == "")
            {
                model.img_url = txtImgUrl.Text;
            }

            // An insert counts as success only for a positive new id; an update writes to the
            // article id that btnSubmit_Click put into hidartid before calling.
            if (action == SelraDex.Common.MXEnums.ActionEnum.Add.ToString())
            {
                newArticleId = bll.Add(model);
                if (newArticleId > 0)
                {                    
                    result = true;                        
                }
            }
            else
            {                
                model.id = Convert.ToInt32(hidartid.Value.ToString());
                if (bll.Update(model))
                {                    
                    result = true;                   
                }
            }
            return result;
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {   
            // action holds ActionEnum names, so the literal "Add" matches
            // ActionEnum.Add.ToString(); in Edit mode the article id is read again from the stored
            // detailUrl instead of relying on the posted hidden field.
            if (action != "Add")
            {
                string url = rcBll.GetModel(id).detailUrl;
                hidartid.Value = url.Substring(url.IndexOf("aid=") + 4);
            }
            // The article is saved first; if that fails, the content record is left untouched.
            if (!DoAdd())
            {
                JscriptMsg("保存过程中发生错误！", "", "Error");
                return;
            }
            int aid = 0;

            SelraDex.Model.article aModel = new SelraDex.Model.article();
            if (action == SelraDex.Common.MXEnums.ActionEnum.Add.ToString())
            {
                aid = newArticleId;
            }
            else
            {
                aid = Convert.ToInt32(hidartid.Value.ToString());   
            }
           
            SelraDex.Model.manager adminModel = GetAdminInfo();
            SelraDex.Model.wx_requestRuleContent model = new SelraDex.Model.wx_requestRuleContent();
            // An existing record is loaded so that rId, uId and createDate keep their stored
            // values; only a new record gets the rule, the current manager and the current time.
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

            SelraDex.Model.wx_userweixin modelw = GetWeiXinCode();
            // aid is appended last so that ShowInfo and the list page's delete can parse it back;
            // for example site + "/content.aspx?wid=3&aid=42".
            model.detailUrl = SelraDex.Common.MyCommFun.getWebSite() + "/content.aspx?wid=" + SelraDex.Common.MyCommFun.ObjToStr(modelw.id) + "&aid=" + aid;
            // 99 is the fallback passed to StrToInt for a sort field that is empty or not a
            // number.
            model.seq = SelraDex.Common.Utils.StrToInt(txtSortId.Text.Trim(), 99);

            if (id == 0)
            {
                int newId = rcBll.Add(model);
                if (newId > 0)
                {
                    // After a successful save the page returns to the list page with the same type
                    // filter.
                    JscriptMsg("添加图文回复内容信息成功！", "xinpinjieshao1.aspx?type=" + type, "Success");
                }
                else
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }
            }
            else
            {
                bool issucc = rcBll.Update(model);
                if (issucc)
                {
                    JscriptMsg("修改图文回复内容信息成功！", "xinpinjieshao1.aspx?type=" + type, "Success");
                }
                else
                {
                    JscriptMsg("保存过程中发生错误！", "", "Error");
                }
            }
        }

        #endregion

	}
}

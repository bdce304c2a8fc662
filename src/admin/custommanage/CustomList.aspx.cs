/*
 * Lists the current WeChat account's follower records from YY_FSRYLIST, filtered by a department
 * code and a nickname keyword, one page at a time, and can sync that table with the account's live
 * follower list. Page_Load reads every filter from the query string. Only on the first load does
 * it check permission, fill the department list (TreeBind) and bind the repeater (RptBind). The
 * filter, search and page-size handlers never rebind; they redirect back to this page with a new
 * query string, so the URL and one cookie carry all of the list's state. btnUpdatePerson_Click
 * gets an access token and the openid list, then inserts unknown openids or updates known ones,
 * and GetSSKS supplies each person's department codes from the HIS database.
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
using SelraDex.DBUtility;
using SelraDex.Model;
using SelraDex.BLL;
using System.Text;
using SelraDex.WeiXinComm;
using System.Collections.Generic;

namespace SelraDex.Web.admin.custommanage
{
    public partial class CustomList : SelraDex.Web.UI.ManagePage
    {
        /// <summary>
        /// totalCount is filled by GetWCodeList through its out parameter and then passed to the
        /// pager. page comes from the query string and defaults to 1.
        /// </summary>
        protected int id, totalCount, page, pageSize;
        /// <summary>
        /// Holds the "keshiid" query value. It filters the list and is put back into every redirect
        /// URL so the selected department survives navigation.
        /// </summary>
        protected string keshi_id;
        protected string keywords = string.Empty;
        /// <summary>
        /// Shared by the sync handler for resetting flags, reading all rows and inserting new
        /// followers.
        /// </summary>
        BLL.YY_FSRYLIST yy_fsrylist = new BLL.YY_FSRYLIST();
        /// <summary>
        /// Queried for an account's stored "subscribe" events to find a nickname for a follower who
        /// is not yet in YY_FSRYLIST.
        /// </summary>
        BLL.wx_response_BaseData responsebll = new BLL.wx_response_BaseData();
        protected void Page_Load(object sender, EventArgs e)
        {
            id = MXRequest.GetQueryInt("id");
            keshi_id = MXRequest.GetQueryString("keshiid");
            keywords = MXRequest.GetQueryString("keywords");
            // A positive integer stored in the customlist_page_size cookie wins; otherwise the
            // page size is 50.
            pageSize = GetPageSize(50); //每页数量

            // Postbacks skip binding because every handler on this page ends in a redirect or a
            // script message.
            if (!Page.IsPostBack)
            {
                ChkAdminLevel("weixin_kehuguanli", MXEnums.ActionEnum.View.ToString());//检查权限
                TreeBind();
                RptBind(keshi_id, CombSqlTxt(keywords), "id asc");
            }
        }
        /// <summary>
        /// Rebuilds ddlKSId from the current account's departments, sorted by KSBM, with the
        /// trimmed KSMC as the text and KSBM as the value. Clearing first keeps a second call from
        /// doubling the entries.
        /// </summary>
        private void TreeBind()
        {
            Model.wx_userweixin model = base.GetWeiXinCode();
            BLL.YY_HISKSBM bll2 = new BLL.YY_HISKSBM();
            //---获取科室列表下拉
            DataTable ds2 = bll2.GetList("wid='" + model.id + "'  order by KSBM").Tables[0];

            ddlKSId.Items.Clear();

            foreach (DataRow dr in ds2.Rows)
            {
                string str_ID = dr["KSBM"].ToString();
                string str_Title = dr["KSMC"].ToString().Trim();
                ddlKSId.Items.Add(new ListItem(str_Title, str_ID));
            }
        }

        //绑定数据
        private void RptBind(string _keshi_id, string _strWhere, string _orderby)
        {
            Model.wx_userweixin model = base.GetWeiXinCode();
            page = MXRequest.GetQueryInt("page", 1);
            // Restores the selected department and keyword in the controls, so the form shows the
            // filter the list was built with.
            ddlKSId.SelectedValue = _keshi_id.ToString();
            txtKeywords.Text = keywords;
          
            
                //获取微信公众平台用户唯一标识,wid
                BLL.YY_FSRYLIST bll = new BLL.YY_FSRYLIST();
                // Passes the account id, department code, page size, page index, the extra
                // condition from CombSqlTxt and the sort order; totalCount comes back through the
                // out parameter.
                DataTable ds = bll.GetWCodeList(model.id,keshi_id,pageSize, page, _strWhere, _orderby, out totalCount).Tables[0];

                this.rptList1.DataSource = ds;
                this.rptList1.DataBind();

            this.txtPageNum.Text = this.pageSize.ToString();
            // The page parameter is the token "__id__" rather than a number, so the pager receives
            // one URL template plus the page size, current page, total count and 8.
            string pageUrl = Utils.CombUrlTxt("CustomList.aspx", "keshiid={0}&keywords={1}&page={2}", keshi_id.ToString(), keywords, "__id__");
            PageContent.InnerHtml = Utils.OutPageList(pageSize, page, totalCount, pageUrl, 8);
        }

        #region 构造关键字查询=================================
        /// <summary>
        /// Builds the nickname condition. Single quotes are removed before the check, so "a'b"
        /// becomes " and nickname like '%ab%'", and a keyword made only of quotes gives "". The
        /// fragment starts with " and ", so it can only be appended to an existing condition.
        /// </summary>
        protected string CombSqlTxt(string _keywords)
        {
            StringBuilder strTemp = new StringBuilder();
            _keywords = _keywords.Replace("'", "");
            if (!string.IsNullOrEmpty(_keywords))
            {
                strTemp.Append(" and nickname like '%" + _keywords + "%'");
            }
            return strTemp.ToString();
        }
        #endregion

        #region 从Cookies获取每页数量=========================
        /// <summary>
        /// Returns the cookie value only if it parses as an integer above 0. For example, "0", "-5"
        /// or "abc" all fall back to _default_size.
        /// </summary>
        private int GetPageSize(int _default_size)
        {
            int _pagesize;
            if (int.TryParse(Utils.GetCookie("customlist_page_size"), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    return _pagesize;
                }
            }
            return _default_size;
        }
        #endregion

        #region 设置分页数量====================================
        /// <summary>
        /// Stores the new size only if it is a positive integer, then redirects either way. The
        /// redirect URL has no page parameter, so the list restarts at page 1.
        /// </summary>
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    Utils.WriteCookie("customlist_page_size", _pagesize.ToString(), 43200);
                }
            }

            Response.Redirect(Utils.CombUrlTxt("CustomList.aspx", "keshiid={0}&keywords={1}", keshi_id.ToString(), keywords.ToString()));
        }
        #endregion

        /// <summary>
        /// Redirects with the chosen department and the current keyword, dropping the page number.
        /// </summary>
        protected void ddlKSId_SelectedIndexChanged(object sender, EventArgs e)
        {
            Response.Redirect(Utils.CombUrlTxt("CustomList.aspx", "keshiid={0}&keywords={1}", ddlKSId.SelectedValue, keywords));
        }
        #region 搜索用户名======================================
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Takes the keyword from the text box rather than the query string, and keeps the
            // current department.
            Response.Redirect(Utils.CombUrlTxt("CustomList.aspx", "keshiid={0}&keywords={1}", keshi_id.ToString(), txtKeywords.Text));
        }
        #endregion
        /// <summary>
        /// 保存微信帐号
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            JscriptMsg("更新微信帐号成功", Utils.CombUrlTxt("CustomList.aspx", "keshiid={0}&keywords={1}", keshi_id.ToString(), keywords.ToString()), "Success");

        }

        #region 列表在线编辑 - 更新微信帐号====================
        /// <summary>
        /// Syncs YY_FSRYLIST with the account's current follower openids. Every openid in the list
        /// ends with isguanzhu='1'. New openids are inserted with a nickname and HIS data. Known
        /// ones get their department list merged and, if HIS has data, their name and phone
        /// replaced.
        /// </summary>
        protected void btnUpdatePerson_Click(object sender, EventArgs e)
        {
            Model.wx_userweixin model = base.GetWeiXinCode();
            WeiXinCRMComm _component = new WeiXinCRMComm();
            string error = "";
            string Access_token2 = _component.getAccessToken(model.id, out error);
            // Without a token, the handler shows the returned error and stops before touching the
            // database.
            if (string.IsNullOrEmpty(Access_token2))
            {
                JscriptMsg(error, "", "Error");
                return;
            }

            List<string> openids = SelraDex.Common.MyCommFun.GetOpenIDs(Access_token2);
            // Called before the loop, which then sets isguanzhu='1' only for openids in the
            // fetched list.
            yy_fsrylist.UpdateIsguanzhu();
            // Read once, after the reset and before any insert, so rows added inside the loop are
            // not in dtt.
            DataTable dtt = yy_fsrylist.GetAllList().Tables[0];
            for (int j = 0; j < openids.Count; j++)
            {
                SelraDex.Model.YY_FSRYLIST modelf = new Model.YY_FSRYLIST();
                bool exist = false;
                string sskstr = "";
                // A linear scan. If an openid matches several rows, the ssks of the last match is
                // kept. Only the fetched openid is trimmed before comparing.
                for (int i = 0; i < dtt.Rows.Count; i++)
                {
                    if (openids[j].ToString().Trim() == dtt.Rows[i]["openid"].ToString())
                    {
                        exist = true;
                        sskstr = dtt.Rows[i]["ssks"].ToString();
                    }
                }
                if (!exist)
                {
                    modelf.openid = openids[j].ToString();
                    modelf.wid = model.id;
                    // The nickname comes from the first matching subscribe event's extStr column,
                    // or is empty if there is none.
                    DataTable dd= responsebll.GetList("wid=" + model.id + "and wx_openid='" + openids[j].ToString().Replace("'", "''") + "' and requestContent='subscribe'").Tables[0];
                    if (dd.Rows.Count > 0)
                    {
                        modelf.nickname = dd.Rows[0]["extStr"].ToString();
                    }
                    else
                    {
                        modelf.nickname = "";
                    }
                    DataTable ddss = GetSSKS(openids[j].ToString());
                    if (ddss.Rows.Count > 0)
                    {
                       for( int i=0;i<ddss.Rows.Count;i++)
                       {
                           // sskstr is a comma-terminated list. Wrapping it in commas makes the
                           // check match whole codes only. For example, with codes A, B, A in turn
                           // and sskstr "", the result becomes "A," then "A,B,", and the second A
                           // is skipped because ",A,B,," contains ",A,".
                           if (!("," + sskstr + ",").Contains("," + ddss.Rows[i]["ssks"].ToString() + ","))
                           {
                               sskstr = sskstr + ddss.Rows[i]["ssks"].ToString() + ",";
                           }
                       }
                       // Every GetSSKS row copies its name and phone from the same main account,
                       // so the first row is enough.
                       modelf.realname = ddss.Rows[0]["xingming"].ToString();
                       modelf.lxdh = ddss.Rows[0]["yytel"].ToString();
                    }
                    
                    modelf.ssks = sskstr;
                    modelf.isguanzhu = "1";
                    yy_fsrylist.Add(modelf);
                }
                else
                {
                    DataTable ddss = GetSSKS(openids[j].ToString());
                    if (ddss.Rows.Count > 0)
                    {
                        for (int i = 0; i < ddss.Rows.Count; i++)
                        {
                            if (!("," + sskstr + ",").Contains("," + ddss.Rows[i]["ssks"].ToString() + ","))
                            {
                                sskstr = sskstr + ddss.Rows[i]["ssks"].ToString() + ",";
                            }
                        }
                        // Name, phone and the merged department list are overwritten together,
                        // with quotes doubled in each value.
                        string strsql = "update YY_FSRYLIST set realname='" + ddss.Rows[0]["xingming"].ToString().Replace("'", "''") + "' ,lxdh='" + ddss.Rows[0]["yytel"].ToString().Replace("'", "''") + "',ssks='" + sskstr.Replace("'", "''") + "', isguanzhu='1'  where openid='" + openids[j].ToString().Replace("'", "''") + "'";
                        DbHelperSQL.ExecuteSql(strsql);
                    }
                    else
                    {
                        // With no HIS departments, only the follower flag is set and the stored
                        // name, phone and ssks stay as they were.
                        string strsql = "update YY_FSRYLIST set  isguanzhu='1'  where openid='" + openids[j].ToString().Replace("'", "''") + "'";
                        DbHelperSQL.ExecuteSql(strsql);
                    }
                }


            }

            JscriptMsg("更新微信帐号成功", Utils.CombUrlTxt("CustomList.aspx", "keshiid={0}&keywords={1}", keshi_id.ToString(), keywords.ToString()), "Success");

        }

        /// <summary>
        /// Collects department codes for every patient linked to the openid's main account.
        /// Patients with either of the two card types listed in the condition are looked up in the
        /// outpatient tables by card number. All other patients are looked up in the inpatient
        /// tables, with cardno matched against blh. Each distinct department code gives one row
        /// carrying the main account's name and phone. The result is empty if there are no linked
        /// patients or no HIS matches.
        /// </summary>
        protected DataTable GetSSKS(string openid)
        {


            //因为1个主账户可对应多个就诊人，所以先找出这个人名下所有就诊人
            string strjzr = "SELECT    UD.id ,  UM.wid, UM.openid,  UM.yytel,UM.xingming,UD.cardtype,UD.cardno FROM         YY_UserMain AS UM,YY_UserDetail AS UD WHERE UM.id=UD.mainid AND UM.openid='" + openid.Replace("'", "''") + "'";
            DataTable dttjzr = DbHelperSQL.Query(strjzr).Tables[0];

            // The columns are added without a type, so each one holds strings.
            DataTable ddukeshi = new DataTable();
            DataColumn dc = new DataColumn();
            dc.ColumnName = "id";
            DataColumn dc1 = new DataColumn();
            dc1.ColumnName = "wid";
            DataColumn dc2 = new DataColumn();
            dc2.ColumnName = "openid";
            DataColumn dc3 = new DataColumn();
            dc3.ColumnName = "yytel";
            DataColumn dc4 = new DataColumn();
            dc4.ColumnName = "xingming";

            DataColumn dc5 = new DataColumn();
            dc5.ColumnName = "ssks";

            ddukeshi.Columns.Add(dc);
            ddukeshi.Columns.Add(dc1);
            ddukeshi.Columns.Add(dc2);
            ddukeshi.Columns.Add(dc3);
            ddukeshi.Columns.Add(dc4);
            ddukeshi.Columns.Add(dc5);
            for (int n = 0; n < dttjzr.Rows.Count; n++)
            {



                //判断就诊人绑定的是就诊卡还是社保卡
                if (dttjzr.Rows[n]["cardtype"].ToString() == "就诊卡" || dttjzr.Rows[n]["cardtype"].ToString() == "社保卡")
                {
                    string str3 = "select distinct HJ.ksdm from SF_HJCFK as HJ,SF_BRXXK as BR WHERE HJ.patid=BR.patid and BR.cardno='" + dttjzr.Rows[n]["cardno"].ToString().Replace("'", "''") + "'";
                    // The row's wid must parse as an integer, or Convert.ToInt32 throws before any
                    // HIS query runs.
                    DataTable dd = DbHelperSQL.QueryHIS(str3, Convert.ToInt32(dttjzr.Rows[n]["wid"].ToString()), "HIS").Tables[0];
                    if (dd.Rows.Count > 0)
                    {
                        for (int j = 0; j < dd.Rows.Count; j++)
                        {
                            DataRow drs = ddukeshi.NewRow();
                            drs["id"] = dttjzr.Rows[n]["id"].ToString();
                            drs["wid"] = dttjzr.Rows[n]["wid"].ToString();
                            drs["openid"] = dttjzr.Rows[n]["openid"].ToString();
                            drs["yytel"] = dttjzr.Rows[n]["yytel"].ToString();
                            drs["xingming"] = dttjzr.Rows[n]["xingming"].ToString();
                            drs["ssks"] = dd.Rows[j]["ksdm"].ToString();
                            ddukeshi.Rows.Add(drs);
                        }

                    }

                }
                else
                {
                    //先判断就诊人是否住院
                    string str5 = " select distinct SY.ksdm from ZY_BRSYK as SY,ZY_BRXXK AS XX  WHERE SY.patid=XX.patid and XX.blh='" + dttjzr.Rows[n]["cardno"].ToString().Replace("'", "''") + "'";
                    DataTable zydd = DbHelperSQL.QueryHIS(str5, Convert.ToInt32(dttjzr.Rows[n]["wid"].ToString()), "HIS").Tables[0];
                    if (zydd.Rows.Count > 0)
                    {
                        for (int j = 0; j < zydd.Rows.Count; j++)
                        {
                            DataRow drs = ddukeshi.NewRow();
                            drs["id"] = dttjzr.Rows[n]["id"].ToString();
                            drs["wid"] = dttjzr.Rows[n]["wid"].ToString();
                            drs["openid"] = dttjzr.Rows[n]["openid"].ToString();
                            drs["yytel"] = dttjzr.Rows[n]["yytel"].ToString();
                            drs["xingming"] = dttjzr.Rows[n]["xingming"].ToString();
                            drs["ssks"] = zydd.Rows[j]["ksdm"].ToString();
                            ddukeshi.Rows.Add(drs);
                        }

                    }
                }
            }
            return ddukeshi;
        }

        #endregion

        #region 列表在线编辑 - 删除=============================
       

        protected void btnDelete_Click(object sender, EventArgs e)
        {
        }
        #endregion
    }
}

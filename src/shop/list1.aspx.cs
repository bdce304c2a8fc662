/*
 * Renders the shop list page during OnInit, before any Page_Load. After the base initialisation,
 * an error text set by the base page is written out directly. Otherwise the template folder set
 * for this account is looked up. If none is set, the response ends with an error. If one is found,
 * ShopTemplateMgr1 renders list1.html from that folder, with the visitor's openid attached.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Templates;
using BLL = SelraDex.BLL;
using Model = SelraDex.Model;
using SelraDex.Common;
using System.Web.Services;
using System.Web.Script.Services;
using LitJson;
using System.Security.Cryptography;
namespace SelraDex.Web.shop
{
    /// <summary>
    /// 微商城首页
    /// </summary>
    public partial class list1 : ShopBasePage
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (errInitTemplates != "")
            {
                Response.Write(errInitTemplates);
            }
            else
            {
                BLL.wx_module_templates bll = new BLL.wx_module_templates();
                this.templateFileName = bll.GetTemplatesFileNameByWid("shop", wid);
                if (this.templateFileName == null || this.templateFileName.Trim() == "")
                {
                    errInitTemplates = "不存在该帐号或者该帐号尚未设置模版！";
                    this.Response.Write(errInitTemplates);
                    // Response.End stops the request here, so nothing after this point runs when
                    // no template is set.
                    this.Response.End();
                    return;
                }
                this.serverPath = MyCommFun.GetRootPath() + "/shop/templates/" + this.templateFileName + "/list1.html";
                var BasePage = new ShopTemplateMgr1("/shop/templates/" + this.templateFileName, this.serverPath, this.wid);
                BasePage.tType = TemplateType.Index;
                #region 查询标记参数
                string openid = MyCommFun.RequestOpenid();
                BasePage.openid = openid;
                #endregion
                BasePage.OutPutHtml(wid);
            }
        }
    }
}

/*
 * Renders the shop detail page from the template folder chosen for the account. After the base
 * init, it stops if the base class reported an error, then looks up the "shop" template name for
 * wid. If there is none, it writes a message and ends the response. Otherwise it points the
 * template manager at that folder's detail.html, marks it as a Detail page, passes the request's
 * openid and writes the HTML.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.Model;
using SelraDex.BLL;
using SelraDex.Templates;

namespace SelraDex.Web.shop

{
    public class detail1 : SelraDex.Templates.ShopBasePage
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (this.errInitTemplates != "")
            {
                Response.Write(this.errInitTemplates);
                // This return only leaves OnInit after writing the error; unlike the branch below,
                // it does not end the response.
                return;
            }
            //模板Id
            BLL.wx_module_templates asbll = new BLL.wx_module_templates();
            this.templateFileName = asbll.GetTemplatesFileNameByWid("shop", wid);

            //------------增加模板不存在和没找到的提示---------
            if (this.templateFileName == null || this.templateFileName.Trim() == "")
            {
                errInitTemplates = "不存在该帐号或者该帐号尚未设置模版！";
                Response.Write(this.errInitTemplates);
                // Ending the response here keeps any template output from being attempted without
                // a template name.
                Response.End();
                return;
            }


            string templateRootDir = "/shop/templates/" + this.templateFileName;
            //----------设置模板文件物理文件--------
            this.serverPath = MyCommFun.GetRootPath() + "/shop/templates/" + this.templateFileName + "/detail.html";

            ShopTemplateMgr1 tplMgrIndex = new ShopTemplateMgr1(templateRootDir, this.serverPath, this.wid);
            tplMgrIndex.tType = TemplateType.Detail;
            //获取页面传来的openid参数
            tplMgrIndex.openid = MyCommFun.RequestOpenid();

            tplMgrIndex.OutPutHtml(this.wid);


        }
    }
}

/*
 * OnInit reads wid from the request before any page code runs. When wid is zero or negative it
 * stores an error text rather than throwing, so derived pages check errInitTemplates before they
 * use wid.
 */
using System;
using System.Web.UI;
using SelraDex.Common;

namespace SelraDex.Templates
{
    /// <summary>
    /// Picks ShopTemplateMgr1's mode: Detail fills one product, while Index repeats the loop block.
    /// </summary>
    public enum TemplateType { Index, Detail }

    /// <summary>
    /// 微商城页面的基类：取公众号（wid），页面据 wx_module_templates 选模版，由 ShopTemplateMgr1 输出
    /// </summary>
    public class ShopBasePage : Page
    {
        public string errInitTemplates = "";
        public string serverPath = "";
        public string templateFileName = "";
        public int wid;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            wid = MyCommFun.RequestInt("wid");
            if (wid <= 0)
            {
                errInitTemplates = "参数错误！";
            }
        }
    }
}

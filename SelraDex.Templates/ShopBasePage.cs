using System;
using System.Web.UI;

namespace SelraDex.Templates
{
    public enum TemplateType { Index, Detail }

    public class ShopBasePage : Page
    {
        public string errInitTemplates = "";
        public string serverPath = "";
        public string templateFileName = "";
        public int wid;
    }

    public class ShopTemplateMgr1
    {
        public ShopTemplateMgr1(string templatePath, string serverPath, int wid) { throw new NotImplementedException(); }
        public string openid { get; set; }
        public TemplateType tType { get; set; }
        public void OutPutHtml(int wid) { throw new NotImplementedException(); }
    }
}

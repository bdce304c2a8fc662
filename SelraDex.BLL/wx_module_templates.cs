using System;
using System.Data;

namespace SelraDex.BLL
{
    public class wx_module_templates
    {
        public string GetTemplatesFileNameByWid(string p0, int p1)
        {
            throw new NotImplementedException();
        }
    }
}

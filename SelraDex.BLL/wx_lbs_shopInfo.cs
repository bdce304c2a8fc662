using System;
using System.Data;

namespace SelraDex.BLL
{
    public class wx_lbs_shopInfo
    {
        public SelraDex.Model.wx_lbs_shopInfo GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.wx_lbs_shopInfo GetModelwid(int p0)
        {
            throw new NotImplementedException();
        }
    }
}

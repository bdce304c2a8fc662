using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_YYJLB
    {
        public SelraDex.Model.YY_YYJLB GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.YY_YYJLB p0)
        {
            throw new NotImplementedException();
        }
    }
}

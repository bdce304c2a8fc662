using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_FSRYLIST
    {
        public int Add(SelraDex.Model.YY_FSRYLIST p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetAllList()
        {
            throw new NotImplementedException();
        }
        public DataSet GetWCodeList(int p0, string p1, int p2, int p3, string p4, string p5, out int p6)
        {
            p6 = 0; throw new NotImplementedException();
        }
        public void UpdateIsguanzhu()
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_ZJPBB
    {
        public bool Add(SelraDex.Model.YY_ZJPBB p0)
        {
            throw new NotImplementedException();
        }
        public bool Delete(int p0)
        {
            throw new NotImplementedException();
        }
        public bool Exists(SelraDex.Model.YY_ZJPBB p0)
        {
            throw new NotImplementedException();
        }
        public bool Exists(int p0)
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.YY_ZJPBB GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetWCodeList(int p0, int p1, int p2, int p3, string p4, string p5, ref int p6)
        {
            throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.YY_ZJPBB p0)
        {
            throw new NotImplementedException();
        }
    }
}

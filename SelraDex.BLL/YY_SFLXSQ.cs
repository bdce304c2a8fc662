using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_SFLXSQ
    {
        public int Add(SelraDex.Model.YY_SFLXSQ p0)
        {
            throw new NotImplementedException();
        }
        public bool Delete(int p0)
        {
            throw new NotImplementedException();
        }
        public bool Exists(SelraDex.Model.YY_SFLXSQ p0)
        {
            throw new NotImplementedException();
        }
        public bool Exists(int p0)
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.YY_SFLXSQ GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetWCodeList(int p0, int p1, int p2, int p3, string p4, string p5, out int p6)
        {
            p6 = 0; throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.YY_SFLXSQ p0)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_KSPBB
    {
        public bool Add(SelraDex.Model.YY_KSPBB p0)
        {
            throw new NotImplementedException();
        }
        public bool Delete(int p0)
        {
            throw new NotImplementedException();
        }
        public bool Exists(SelraDex.Model.YY_KSPBB p0)
        {
            throw new NotImplementedException();
        }
        public bool Exists(int p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetkspbbList()
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.YY_KSPBB GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetWCodeList(int p0, int p1, int p2, int p3, string p4, string p5, out int p6)
        {
            p6 = 0; throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.YY_KSPBB p0)
        {
            throw new NotImplementedException();
        }
    }
}

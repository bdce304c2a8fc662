using System;
using System.Data;

namespace SelraDex.BLL
{
    public class manager
    {
        public DataSet GetList(int p0, string p1, string p2)
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.manager GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.manager GetModel(string p0, string p1, bool p2)
        {
            throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.manager p0)
        {
            throw new NotImplementedException();
        }
    }
}

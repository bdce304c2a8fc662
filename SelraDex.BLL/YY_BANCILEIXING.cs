using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_BANCILEIXING
    {
        public bool Add(SelraDex.Model.YY_BANCILEIXING p0)
        {
            throw new NotImplementedException();
        }
        public bool Delete(int p0)
        {
            throw new NotImplementedException();
        }
        public bool Exists(int p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetList(string p0)
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.YY_BANCILEIXING GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.YY_BANCILEIXING p0)
        {
            throw new NotImplementedException();
        }
    }
}

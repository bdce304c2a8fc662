using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_BANCI
    {
        public bool Delete(int p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetList(string p0)
        {
            throw new NotImplementedException();
        }
    }
}

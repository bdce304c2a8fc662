using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_HISKSBM
    {
        public DataSet GetList(string p0)
        {
            throw new NotImplementedException();
        }
    }
}

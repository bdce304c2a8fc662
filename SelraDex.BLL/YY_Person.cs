using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_Person
    {
        public DataTable GetList(int p0, int p1)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_UserDetail
    {
        public int Add(SelraDex.Model.YY_UserDetail p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetList(string p0)
        {
            throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.YY_UserDetail p0)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Data;

namespace SelraDex.BLL
{
    public class wx_ucard_users
    {
        public DataSet GetList(string p0)
        {
            throw new NotImplementedException();
        }
    }
}

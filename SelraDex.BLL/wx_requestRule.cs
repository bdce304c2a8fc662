using System;
using System.Data;

namespace SelraDex.BLL
{
    public class wx_requestRule
    {
        public DataSet GetList(string p0)
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.wx_requestRule GetModel(int p0)
        {
            throw new NotImplementedException();
        }
    }
}

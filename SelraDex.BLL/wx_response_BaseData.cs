using System;
using System.Data;

namespace SelraDex.BLL
{
    public class wx_response_BaseData
    {
        public int Add(SelraDex.Model.wx_response_BaseData p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetDistinctList(string p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetList(string p0)
        {
            throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.wx_response_BaseData p0)
        {
            throw new NotImplementedException();
        }
    }
}

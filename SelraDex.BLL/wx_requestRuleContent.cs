using System;
using System.Data;

namespace SelraDex.BLL
{
    public class wx_requestRuleContent
    {
        public int Add(SelraDex.Model.wx_requestRuleContent p0)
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
        public DataSet GetList(int p0, int p1, string p2, string p3, out int p4)
        {
            p4 = 0; throw new NotImplementedException();
        }
        public DataSet GetList(string p0)
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.wx_requestRuleContent GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.wx_requestRuleContent p0)
        {
            throw new NotImplementedException();
        }
    }
}

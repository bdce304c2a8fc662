using System;
using System.Data;

namespace SelraDex.BLL
{
    public class article
    {
        public int Add(SelraDex.Model.article p0)
        {
            throw new NotImplementedException();
        }
        public bool Delete(int p0)
        {
            throw new NotImplementedException();
        }
        public int GetMaxId()
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.article GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetWCodeList(int p0, int p1, int p2, int p3, int p4, string p5, string p6, out int p7)
        {
            p7 = 0; throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.article p0)
        {
            throw new NotImplementedException();
        }
        public void UpdateField(int p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}

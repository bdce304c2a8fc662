using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_SFLX
    {
        public int Add(SelraDex.Model.YY_SFLX p0)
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
        public DataTable GetList2(int p0)
        {
            throw new NotImplementedException();
        }
        public DataTable GetList3(int p0)
        {
            throw new NotImplementedException();
        }
        public DataTable GetList4(string p0)
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.YY_SFLX GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.YY_SFLX p0)
        {
            throw new NotImplementedException();
        }
        public void UpdateField(int p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}

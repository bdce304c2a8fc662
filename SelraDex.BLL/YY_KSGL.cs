using System;
using System.Data;

namespace SelraDex.BLL
{
    public class YY_KSGL
    {
        public int Add(SelraDex.Model.YY_KSGL p0)
        {
            throw new NotImplementedException();
        }
        public bool Deletehf(int p0)
        {
            throw new NotImplementedException();
        }
        public bool Exists(int p0)
        {
            throw new NotImplementedException();
        }
        public DataTable GetBill(string p0, string p1)
        {
            throw new NotImplementedException();
        }
        public DataTable Getbillximu(string p0)
        {
            throw new NotImplementedException();
        }
        public DataTable GetHis(string p0, string p1, int p2)
        {
            throw new NotImplementedException();
        }
        public DataTable GetHisBill(string p0, string p1, int p2)
        {
            throw new NotImplementedException();
        }
        public DataTable GetHisBillDetail(string p0, int p1)
        {
            throw new NotImplementedException();
        }
        public DataTable Gethisximu(string p0, int p1)
        {
            throw new NotImplementedException();
        }
        public DataSet GetJZKSKList(int p0, int p1, string p2, string p3, out int p4)
        {
            p4 = 0; throw new NotImplementedException();
        }
        public DataSet GetJZKTUIFEIList(int p0, int p1, string p2, string p3, ref int p4)
        {
            throw new NotImplementedException();
        }
        public DataTable GetList(int p0)
        {
            throw new NotImplementedException();
        }
        public DataTable GetList(int p0, int p1)
        {
            throw new NotImplementedException();
        }
        public SelraDex.Model.YY_KSGL GetModel(int p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetWCodeList(int p0, string p1, string p2, int p3, int p4, string p5, string p6, out int p7)
        {
            p7 = 0; throw new NotImplementedException();
        }
        public DataTable GetWeixin(string p0, string p1)
        {
            throw new NotImplementedException();
        }
        public DataTable Getweixinximu(string p0)
        {
            throw new NotImplementedException();
        }
        public DataTable GetWXBill(string p0, string p1)
        {
            throw new NotImplementedException();
        }
        public DataTable GetWXBillDetail(string p0)
        {
            throw new NotImplementedException();
        }
        public DataSet GetWXJFList(int p0, int p1, string p2, string p3, string p4, string p5, ref int p6)
        {
            throw new NotImplementedException();
        }
        public DataSet GetWXTUIFEIList(int p0, int p1, string p2, string p3, out int p4)
        {
            p4 = 0; throw new NotImplementedException();
        }
        public DataSet GetYwtjhuizong(int p0, int p1, string p2, string p3, out int p4)
        {
            p4 = 0; throw new NotImplementedException();
        }
        public DataSet GetYwtjList(int p0, int p1, string p2, string p3, out int p4)
        {
            p4 = 0; throw new NotImplementedException();
        }
        public DataSet GetZYTFList(int p0, int p1, string p2, string p3, out int p4)
        {
            p4 = 0; throw new NotImplementedException();
        }
        public bool Update(SelraDex.Model.YY_KSGL p0)
        {
            throw new NotImplementedException();
        }
    }
}

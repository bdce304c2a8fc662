using System;
using System.Data;

namespace SelraDex.BLL
{
    /// <summary>
    /// 收费对账报表与充值、退费流水列表
    /// </summary>
    public partial class YY_KSGL
    {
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
    }
}

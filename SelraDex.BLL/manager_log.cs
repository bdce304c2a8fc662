using System;
using System.Data;

namespace SelraDex.BLL
{
    public class manager_log
    {
        public int Add(int p0, string p1, string p2, string p3)
        {
            throw new NotImplementedException();
        }
    }
}

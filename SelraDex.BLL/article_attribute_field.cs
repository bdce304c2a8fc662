using System;
using System.Data;

namespace SelraDex.BLL
{
    public class article_attribute_field
    {
        public DataSet GetList(int p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}

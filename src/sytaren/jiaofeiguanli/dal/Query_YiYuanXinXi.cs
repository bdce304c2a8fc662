using System;
using System.Data;

namespace SelraDex.Web.sytaren.jiaofeiguanli.dal
{
    public class Query_YiYuanXinXi
    {
        public DataSet GetZYList(int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount) { throw new NotImplementedException(); }
    }
}

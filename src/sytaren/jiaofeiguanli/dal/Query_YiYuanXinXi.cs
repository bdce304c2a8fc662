using System.Data;

namespace SelraDex.Web.sytaren.jiaofeiguanli.dal
{
    /// <summary>
    /// 住院预交金的微信收款（YY_JZKCZ：在线 flag 2、柜台刷卡 flag 7、flag 8）
    /// </summary>
    public class Query_YiYuanXinXi
    {
        public DataSet GetZYList(int pageSize, int pageIndex, string strWhere, string filedOrder, out int recordCount)
        {
            return new SelraDex.BLL.YY_KSGL().GetZYCZList(pageSize, pageIndex, strWhere, filedOrder, out recordCount);
        }
    }
}

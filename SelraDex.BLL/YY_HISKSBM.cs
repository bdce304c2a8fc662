using System.Data;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 医院 HIS 的科室编码
    /// </summary>
    public class YY_HISKSBM
    {
        /// <summary>
        /// strWhere 可带 order by（如 "wid='3' order by KSBM"）
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            return DbHelperSQL.Query("select * from YY_HISKSBM" + ListHelper.Where(strWhere));
        }
    }
}

/*
 * Plain data holder with upper-case property names: SFLXID, PARENTID and SORT_ID are integers, and
 * the rest are strings.
 */
namespace SelraDex.Model
{
    public class YY_SFLX
    {
        public string ISDEL { get; set; }
        public int PARENTID { get; set; }
        public string REMARK { get; set; }
        public int SFLXID { get; set; }
        public string SFLXNAME { get; set; }
        public int SORT_ID { get; set; }
    }
}

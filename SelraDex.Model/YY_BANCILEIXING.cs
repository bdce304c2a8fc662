/*
 * Plain data holder: an integer LeixingId and three string properties, with no behaviour of its
 * own.
 */
namespace SelraDex.Model
{
    public class YY_BANCILEIXING
    {
        public string Isdel { get; set; }
        public int LeixingId { get; set; }
        public string LeixingName { get; set; }
        public string Remark { get; set; }
    }
}

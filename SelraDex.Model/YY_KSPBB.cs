/*
 * Plain data holder: add_time is a string, and riqi, id, keshiid and wid are integers.
 */
namespace SelraDex.Model
{
    public class YY_KSPBB
    {
        public string add_time { get; set; }
        public int id { get; set; }
        public int keshiid { get; set; }
        public int riqi { get; set; }
        public int wid { get; set; }
    }
}

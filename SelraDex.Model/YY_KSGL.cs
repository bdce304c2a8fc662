/*
 * Plain data holder: id, parentid, sort_id and wid are integers, and every other field, including
 * the three logo values, ksmc and isdel, is a string; it has no logic.
 */
namespace SelraDex.Model
{
    public class YY_KSGL
    {
        public string bclx { get; set; }
        public int id { get; set; }
        public string isdel { get; set; }
        public string kscontent { get; set; }
        public string kslogo { get; set; }
        public string kslogo1 { get; set; }
        public string kslogo2 { get; set; }
        public string ksmc { get; set; }
        public string kswz { get; set; }
        public int parentid { get; set; }
        public int sort_id { get; set; }
        public int wid { get; set; }
    }
}

/*
 * Plain data holder: an integer id, and strings confirmperson, confirmshijian and yystatus.
 */
namespace SelraDex.Model
{
    public class YY_YYJLB
    {
        public string confirmperson { get; set; }
        public string confirmshijian { get; set; }
        public int id { get; set; }
        public string yystatus { get; set; }
    }
}

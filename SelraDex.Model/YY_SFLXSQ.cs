/*
 * Plain data holder: id, SFLEID and USERID are integers, and ISDEL and USERNAME are strings.
 */
namespace SelraDex.Model
{
    public class YY_SFLXSQ
    {
        public int id { get; set; }
        public string ISDEL { get; set; }
        public int SFLEID { get; set; }
        public int USERID { get; set; }
        public string USERNAME { get; set; }
    }
}

/*
 * Plain data holder: id and mainid are integers, and the card, contact, relation, sfzno and isdel
 * fields are strings; it has no behaviour.
 */
namespace SelraDex.Model
{
    public class YY_UserDetail
    {
        public string cardname { get; set; }
        public string cardno { get; set; }
        public string cardtype { get; set; }
        public int id { get; set; }
        public string isdel { get; set; }
        public string lxdh { get; set; }
        public string lxdz { get; set; }
        public int mainid { get; set; }
        public string relation { get; set; }
        public string sfzno { get; set; }
    }
}

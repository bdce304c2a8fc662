/*
 * Plain data holder with an integer wid and string properties, including openid, nickname and
 * isguanzhu; it has no behaviour.
 */
namespace SelraDex.Model
{
    public class YY_FSRYLIST
    {
        public string isguanzhu { get; set; }
        public string lxdh { get; set; }
        public string nickname { get; set; }
        public string openid { get; set; }
        public string realname { get; set; }
        public string ssks { get; set; }
        public int wid { get; set; }
    }
}

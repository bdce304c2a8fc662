/*
 * Plain data holder: wid is the only integer, and openid, createtime and the other fields are
 * strings, so createtime has no date type.
 */
namespace SelraDex.Model
{
    public class YY_UserMain
    {
        public string createtime { get; set; }
        public string isguanzhu { get; set; }
        public string nicheng { get; set; }
        public string openid { get; set; }
        public string sex { get; set; }
        public int wid { get; set; }
        public string xingming { get; set; }
        public string yytel { get; set; }
    }
}

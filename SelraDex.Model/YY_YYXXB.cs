/*
 * Plain data holder: hys, ksid, riqi and ysid are integers, while add_id, add_time, shijian, bcmc
 * and remark are strings. It has no id property.
 */
namespace SelraDex.Model
{
    public class YY_YYXXB
    {
        public string add_id { get; set; }
        public string add_time { get; set; }
        public string bcmc { get; set; }
        public int hys { get; set; }
        public int ksid { get; set; }
        public string remark { get; set; }
        public int riqi { get; set; }
        public string shijian { get; set; }
        public int ysid { get; set; }
    }
}

/*
 * Plain data holder for two string values, xPoint and yPoint, with no behaviour.
 */
namespace SelraDex.Model
{
    public class wx_lbs_shopInfo
    {
        public string xPoint { get; set; }
        public string yPoint { get; set; }
    }
}

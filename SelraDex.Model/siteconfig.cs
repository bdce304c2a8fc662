/*
 * Site settings: a logstatus above zero turns on writing of administrator logs.
 */
namespace SelraDex.Model
{
    public class siteconfig
    {
        public int logstatus { get; set; }
    }
}

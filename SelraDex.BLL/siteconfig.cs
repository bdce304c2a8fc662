/*
 * Builds the site settings model from appSettings, reading only logstatus.
 */
using System.Configuration;

namespace SelraDex.BLL
{
    /// <summary>
    /// 站点设置，取自 web.config 的 appSettings
    /// </summary>
    public class siteconfig
    {
        public Model.siteconfig loadConfig()
        {
            int logstatus;
            // A missing or non-numeric logstatus leaves 0, because TryParse sets its out value to
            // 0 when parsing fails.
            int.TryParse(ConfigurationManager.AppSettings["logstatus"], out logstatus);
            return new Model.siteconfig { logstatus = logstatus };
        }
    }
}

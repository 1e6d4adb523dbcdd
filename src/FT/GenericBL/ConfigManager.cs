using System.Configuration;

namespace FT.GenericBL
{
    public static class ConfigManager
    {
        // Tries of the front end's EDIS response polling (Web.config appSettings)
        public static string EDIS_MULTI_ISIN_RESP_RETRY_TRIES
        {
            get { return ConfigurationManager.AppSettings["EDIS_MULTI_ISIN_RESP_RETRY_TRIES"]; }
        }
    }
}

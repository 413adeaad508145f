/*
 * Each getter reads its appSettings key again on every call, with no caching, and returns null
 * when the host's configuration lacks that key, so callers get no default.
 */
using System.Configuration;

namespace Valbetro.PPTshare.Core
{
    /// <summary>
    /// Reads the host's appSettings (web.config): ConnectionString, EncryptionKey, WebServiceUrl.
    /// </summary>
    public static class ConfigUtil
    {
        public static string GetEncyptionKey()
        {
            return ConfigurationManager.AppSettings["EncryptionKey"];
        }

        public static string GetConnectionString()
        {
            return ConfigurationManager.AppSettings["ConnectionString"];
        }

        public static string GetWebServiceUrl()
        {
            return ConfigurationManager.AppSettings["WebServiceUrl"];
        }
    }
}

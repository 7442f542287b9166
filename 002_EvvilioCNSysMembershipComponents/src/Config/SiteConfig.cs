/*
 * Holds the site's display name, short name, keywords and description, copied from appSettings
 * when an instance is built.
 */
using System.Configuration;
using System.Web;
using System.Web.Caching;

namespace Evvilio.CN.SysMembership.Components.Config
{
    public class SiteConfig
    {
        //系统简称
        protected string simpleWebSiteName;

        //系统说明
        protected string webSiteDescription;

        //系统关键字
        protected string webSiteKeyWords;

        //系统全称
        protected string webSiteName;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SiteConfig()
        {
            // Each new instance reads the four keys again, and a key missing from appSettings
            // leaves its property null. The setters let a caller override a value for that
            // instance only.
            WebSiteName = System.Configuration.ConfigurationManager.AppSettings["WebSiteName"];
            SimpleWebSiteName = System.Configuration.ConfigurationManager.AppSettings["SimpleWebSiteName"];
            WebSiteKeyWords = System.Configuration.ConfigurationManager.AppSettings["WebSiteKeyWords"];
            WebSiteDescription = System.Configuration.ConfigurationManager.AppSettings["WebSiteDescription"];
        }

        /// <summary>
        /// Plain field wrappers; nothing set here is written back to configuration.
        /// </summary>
        public string SimpleWebSiteName
        {
            get { return simpleWebSiteName; }
            set { simpleWebSiteName = value; }
        }

        public string WebSiteDescription
        {
            get { return webSiteDescription; }
            set { webSiteDescription = value; }
        }

        public string WebSiteKeyWords
        {
            get { return webSiteKeyWords; }
            set { webSiteKeyWords = value; }
        }

        public string WebSiteName
        {
            get { return webSiteName; }
            set { webSiteName = value; }
        }
    }
}

/*
 * Supplies the table, view, procedure and function name prefix, plus the database version and
 * connection string read from an XML file at the application root. The four prefix properties all
 * return one fixed string. DBVersion and ConnectionString each call LoadDBConfig. On a cache hit
 * it returns the parsed settings from the ASP.NET cache; on a miss it parses the file and caches
 * the result with a file dependency, so editing the file drops the cached copy and the next read
 * parses it again. Reading either property needs a current HTTP request, because the cache and
 * path mapping go through HttpContext.Current.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Xml;

namespace Evvilio.CN.SysMembership.Components.Config
{
    /// <summary>
    /// 数据库配置类
    /// 自动完成数据库视图，存储过程前缀的设置
    /// </summary>
    public class DBConfig
    {
        private HttpContext context;
        /// <summary>
        /// Every read of either property overwrites both statics, so they hold the values from the
        /// latest load, not values fixed at startup.
        /// </summary>
        private static string _DBVersion;
        private static string _ConnectionString;

        /// <summary>
        /// 数据库表前缀设置，用于将所有表的引用加前缀
        /// </summary>
        public static string Tbfix
        {
            get
            {
                return "EvvilioCN_SysMembership_";
            }
        }

        /// <summary>
        /// 数据库视图前缀
        /// </summary>
        public static string Viewfix
        {
            get
            {
                return "EvvilioCN_SysMembership_";
            }
        }

        /// <summary>
        /// 数据库存储过程前缀
        /// </summary>
        public static string Procfix
        {
            get
            {
                return "EvvilioCN_SysMembership_";
            }
        }

        /// <summary>
        /// 数据库函数（UDF）前缀
        /// </summary>
        public static string FNfix
        {
            get
            {
                return "EvvilioCN_SysMembership_";
            }
        }

        /// <summary>
        /// 加载数据配置信息
        /// </summary>
        private static void LoadDBConfig(out string DBVersion, out string connectionString)
        {
            DBConfigInfo dbInfo = null;

            HttpContext context = HttpContext.Current;
            string cacheKey = "JalreRenMemberDBConfig_SysMembership";

            // The cached DBConfigInfo is one application-wide object; its two values are copied
            // into the out parameters at the end instead of handing the object to callers.
            dbInfo = (DBConfigInfo)context.Cache[cacheKey];
            if (dbInfo == null)
            {
                dbInfo = new DBConfigInfo();

                // A leading "~/" maps from the application root, whatever folder the page is in.
                string configFilePath = HttpContext.Current.Server.MapPath("~/jdingmember.config");

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external references in the document, such as a DTD, are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(configFilePath);

                string nodePath = string.Empty;
                XmlNode configurationNode = null;
                XmlNodeList childNodes = null;

                nodePath = "//configuration";
                configurationNode = xmlDoc.SelectSingleNode(nodePath);

                if (configurationNode == null)
                {
                    throw new Exception("未能读取到//configuration节点！");
                }

                childNodes = configurationNode.ChildNodes;

                // Any child node counts here, so a configuration element that holds only a comment
                // passes this check and leaves both values null.
                if (childNodes.Count <= 0)
                {
                    throw new Exception("configuration节点下无配置信息！");
                }

                // Element names are compared in lower case, so <DBVersion> and <dbversion> both
                // match. When a name repeats, the last one wins, and a missing element leaves its
                // value null.
                foreach (XmlNode tempN in childNodes)
                {
                    string n = tempN.Name.ToLower();
                    string v = tempN.InnerText.Trim();

                    if (n == "dbversion")
                    {
                        dbInfo.DBVersion = v;
                    }

                    if (n == "dbconnectionstring")
                    {
                        dbInfo.ConnectionString=v;
                    }
                }

                //构造依赖文件
                string dependencyFilePath = configFilePath;
                context.Cache.Insert(cacheKey, dbInfo, new CacheDependency(dependencyFilePath));
            }

            DBVersion = dbInfo.DBVersion;
            connectionString = dbInfo.ConnectionString;
            }

        /// <summary>
        /// 数据库版本(1=SQL Server 7.0/2000,2=SQL Server 2005,3=MySQL)
        /// </summary>
        public static string DBVersion
        {
            get
            {
                LoadDBConfig(out _DBVersion,out _ConnectionString);
                return _DBVersion;
            }
        }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                LoadDBConfig(out _DBVersion, out _ConnectionString);
                return _ConnectionString;
            }
        }

        public class DBConfigInfo
        {
            public string DBVersion { get; set; }

            public string ConnectionString { get; set; }
        }
    }
}

// The maker's PRINENOR.FX.Core.Config that the list pages read, written from their callers;
// VA.FX.Core.Config is the same class under the other name.
using System;
using System.Configuration;

namespace PRINENOR.FX.Core.Config
{
    public enum DBVersion { SQL2000, SQL2005 }

    public class DBConfig
    {
        /// <summary>The database version, from the appSettings key DBVersion of web.config.</summary>
        public static DBVersion DBVersion
        {
            get { return (DBVersion)Enum.Parse(typeof(DBVersion), ConfigurationManager.AppSettings["DBVersion"]); }
        }
    }
}

namespace VA.FX.Core.Config
{
    public class DBConfig : PRINENOR.FX.Core.Config.DBConfig { }
}

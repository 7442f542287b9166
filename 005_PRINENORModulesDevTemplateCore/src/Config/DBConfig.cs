/*
 * Central database settings. The connection string is read lazily from application configuration
 * and cached in a static field, and all four name prefixes return the same fixed text.
 */
using System.Configuration;
using System.Data.SqlClient;

namespace PRINENOR.Modules.DevTemplate.Core.Config
{
	public class DBConfig
	{
		private static string _ConnectionString;
		public static string ConnectionString
		{
			get
			{
				if (_ConnectionString == null)
				{
                    // If no entry with this name exists, the indexer yields null and this line
                    // throws NullReferenceException.
                    _ConnectionString = ConfigurationManager.ConnectionStrings["DevTemplate_ConnectionString"].ConnectionString;
				}

				return _ConnectionString;
			}
		}

		public static string Tb_Prefix
		{
			get { return "va_"; }
		}

		public static string View_Prefix
		{
			get { return "va_"; }
		}

		public static string Function_Prefix
		{
			get { return "va_"; }
		}

		public static string Sp_Prefix
		{
			get { return "va_"; }
		}
	}
}

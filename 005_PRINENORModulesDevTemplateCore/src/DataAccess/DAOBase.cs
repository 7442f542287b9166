/*
 * Base class for data-access objects. It gives subclasses the DBConfig name prefixes and an
 * instance ConnectionString that defaults to DBConfig's cached value.
 */
using System.Data.SqlClient;
using PRINENOR.Modules.DevTemplate.Core.Config;

namespace PRINENOR.Modules.DevTemplate.Core.DataAccess
{
	public class DAOBase
	{
		public string _langVersion;//language version
		public string LangVersion
		{
			get { return _langVersion; } set { _langVersion = value; }
		}

		protected string Tb_Prefix
        {
            get { return DBConfig.Tb_Prefix; }
        }
        protected string View_Prefix
        {
            get { return DBConfig.View_Prefix; }
        }
        protected string Function_Prefix
        {
            get { return DBConfig.Function_Prefix; }
        }
        protected string Sp_Prefix
        {
            get { return DBConfig.Sp_Prefix; }
        }

        /// <summary>
        /// Connection string
        /// </summary>
        public string ConnectionString = string.Empty;

        /// <summary>
        /// Construct Function
        /// </summary>
		public DAOBase()
		{
			ConnectionString = DBConfig.ConnectionString;
		}

		/// <summary>
		/// An explicit connection string reaches only code that reads this.ConnectionString. In
		/// Employee that means the paged list and the count query, while its other queries use
		/// DBConfig directly.
		/// </summary>
		public DAOBase(string connectionString)
		{
			ConnectionString = connectionString;
		}
	}
}

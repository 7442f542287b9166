using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.DevTemplate.Core.Config;

namespace PRINENOR.Modules.DevTemplate.Core.Business
{
	/// <summary>
	/// This class for Oracle Database
	/// </summary>
	internal class TransactionWrapper_Oracle: IDisposable
	{
		public void Dispose()
		{
		}
	}

	/// <summary>
	/// This class for SqlServer Database
	/// </summary>
	internal class TransactionWrapper_Sql: IDisposable
	{
		private PRINENOR.Utils.TransactionWrapper wrapper;

		public TransactionWrapper_Sql()
		{
			wrapper = new PRINENOR.Utils.TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted);
		}

		public TransactionWrapper_Sql(IsolationLevel isolationLevel)
		{
			wrapper = new PRINENOR.Utils.TransactionWrapper(DBConfig.ConnectionString, isolationLevel);
		}
		
		public SqlConnection Connection
		{
            get { return this.wrapper.Connection; }
		}

		public SqlTransaction Transaction
		{
			get { return this.wrapper.Transaction; }
		}

		/// <summary>
		/// begin a transaction
		/// </summary>
		public void BeginTrans()
		{ 
			this.wrapper.BeginTrans();
		}

		/// <summary>
		/// transaction complete!
		/// </summary>
		public void Complete()
		{
            this.wrapper.Complete();
		}

		/// <summary>
		/// transaction exception, need roll back operations
		/// </summary>
		public void Rollback()
		{
			this.wrapper.Rollback();
		}

		/// <summary>
		/// Implicit Dispose
		/// </summary>
		public void Dispose()
		{
            this.wrapper.Dispose();
		}
	}
}

/*
 * Builds and runs a SELECT over the prefixed Departments table, with an optional caller-supplied
 * filter and sort clause, and returns the first result table.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.DevTemplate.Core.Config;
using PRINENOR.Modules.DevTemplate.Core.Model;
using System.Data.SqlClient;

namespace PRINENOR.Modules.DevTemplate.Core.DataAccess
{
	public class Department: DAOBase
	{
		private const string CODE_PATH = "DAL.Department.";

        /// <summary>
        /// This field is static because instance field initializers cannot read the inherited
        /// Tb_Prefix property, which this field hides.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

		private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"Departments";

		private SqlParameter[] parms;

		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			sqlFilter      = sqlFilter == null ? string.Empty : sqlFilter;
			// The check is case-insensitive and trims whitespace, so ' where x' is rejected too.
			string sqlTemp = sqlFilter.ToUpper().Trim();
			if (sqlTemp.StartsWith("WHERE"))
			{
				throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
			}
			if (sqlTemp.StartsWith("AND"))
			{
				throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
			}

			string sql = SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// With filter "Name='A'" and orderBy "Name", sql becomes SELECT * FROM
				// va_Departments WHERE 1=1 AND Name='A' ORDER BY Name.
				sql = sql + " WHERE 1=1 AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				sql = sql + " ORDER BY " + orderBy;
			}

			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, this.parms);
				return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.Department.Department.GetDataList(...):" + ex.Message);
			}
		}
	}
}

/*
 * Static helpers that run raw SQL text on DBConfig's connection string through SQLHelper.
 */
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.DevTemplate.Core.Config;

namespace PRINENOR.Modules.DevTemplate.Core.DataAccess
{
	public class DBUtils
	{
		public static int ExecuteCount(string cmdText)
        {
            // The (int) cast unboxes the scalar, so the query must yield an int such as COUNT(*).
            // A bigint result, a NULL or no row throws.
            return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }

        public static DataSet ExecuteDataSet(string cmdText)
        {
            return PRINENOR.Utils.SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }

        public static int ExecuteNonQuery(string cmdText)
        {
            return PRINENOR.Utils.SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }
	}
}

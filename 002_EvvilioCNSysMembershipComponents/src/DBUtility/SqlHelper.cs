/*
 * Wraps SqlClient calls so that each one opens a connection from a connection string, builds a
 * command through PrepareCommand, runs it and releases the connection. Two calls differ: the
 * reader call keeps its connection open until its reader is closed, and the transaction overload
 * runs on the caller's connection. MakeInParam builds the input parameters these calls take. After
 * running, the parameter-taking calls clear the command's parameters so the same SqlParameter
 * objects can be added to another command.
 */
using System.Data;
using System.Data.SqlClient;

namespace Evvilio.CN.SysMembership.DBUtility
{
    /// <summary>
    /// 数据访问辅助类：对 System.Data.SqlClient 的简单封装
    /// </summary>
    public class SqlHelper
    {
        public static SqlParameter MakeInParam(string paramName, SqlDbType dbType, int size, object value)
        {
            SqlParameter param = new SqlParameter(paramName, dbType);
            // Size is applied only to the four character types; for any other type, or when size
            // is 0 or less, Size is left unset.
            if (size > 0 && (dbType == SqlDbType.VarChar || dbType == SqlDbType.NVarChar || dbType == SqlDbType.Char || dbType == SqlDbType.NChar))
                param.Size = size;
            param.Direction = ParameterDirection.Input;
            // A null value becomes DBNull.Value, so the command sends SQL NULL.
            param.Value = value ?? System.DBNull.Value;
            return param;
        }

        private static SqlCommand PrepareCommand(SqlConnection connection, SqlTransaction transaction, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            SqlCommand command = new SqlCommand(commandText, connection, transaction);
            command.CommandType = commandType;
            if (commandParameters != null)
            {
                foreach (SqlParameter p in commandParameters)
                {
                    // Null entries in the array are skipped, so callers may pass optional
                    // parameters as null.
                    if (p != null) command.Parameters.Add(p);
                }
            }
            return command;
        }

        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlCommand command = PrepareCommand(connection, null, commandType, commandText, commandParameters);
                int result = command.ExecuteNonQuery();
                command.Parameters.Clear();
                return result;
            }
        }

        public static int ExecuteNonQuery(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            // Runs on the transaction's own connection and neither opens nor closes it; the caller
            // owns that connection and must commit or roll back.
            SqlCommand command = PrepareCommand(transaction.Connection, transaction, commandType, commandText, commandParameters);
            int result = command.ExecuteNonQuery();
            command.Parameters.Clear();
            return result;
        }

        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlCommand command = PrepareCommand(connection, null, commandType, commandText, commandParameters);
                DataSet ds = new DataSet();
                // Fill adds one table per result set; the DAL classes read Tables[0].
                new SqlDataAdapter(command).Fill(ds);
                command.Parameters.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 分页填充：从第 startRecord 条记录开始，最多取 maxRecords 条
        /// </summary>
        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, int startRecord, int maxRecords)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlCommand command = PrepareCommand(connection, null, commandType, commandText, null);
                DataSet ds = new DataSet();
                // startRecord is zero-based, so startRecord 20 with maxRecords 10 keeps rows 21 to
                // 30 in a table named "Table". The adapter still reads the earlier rows and
                // discards them. No parameters are taken, so the command text must be complete.
                new SqlDataAdapter(command).Fill(ds, startRecord, maxRecords, "Table");
                return ds;
            }
        }

        public static SqlDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            try
            {
                SqlCommand command = PrepareCommand(connection, null, commandType, commandText, commandParameters);
                // CloseConnection ties the connection to the reader: the caller must close or
                // dispose the reader, which then closes the connection.
                SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                command.Parameters.Clear();
                return reader;
            }
            catch
            {
                // If building or running the command throws, no reader owns the connection, so it
                // is closed here before the exception is rethrown.
                connection.Close();
                throw;
            }
        }

        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlCommand command = PrepareCommand(connection, null, commandType, commandText, commandParameters);
                // Returns the first column of the first row, null when there are no rows, and
                // DBNull.Value when that cell is NULL.
                object result = command.ExecuteScalar();
                command.Parameters.Clear();
                return result;
            }
        }
    }
}

/*
 * Offers the same open-run-close SqlClient helpers as a smaller set, without sizes or transaction
 * overloads. Alongside them, TransactionWrapper owns one connection and one transaction at a time.
 * A caller creates the wrapper in a using block, calls BeginTrans, runs commands on Connection
 * with Transaction, then calls Complete; leaving the block without Complete or Rollback rolls
 * back. The static helpers open their own connections, so their work is never part of a wrapper's
 * transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 数据访问辅助类：对 System.Data.SqlClient 的简单封装
    /// </summary>
    public class SQLHelper
    {
        public static SqlParameter MakeInParam(string paramName, SqlDbType dbType, object value)
        {
            SqlParameter param = new SqlParameter(paramName, dbType);
            // Size is never set, so SqlClient takes it from the value. Null becomes DBNull.Value
            // so that SQL NULL is sent.
            param.Value = value ?? DBNull.Value;
            return param;
        }

        private static SqlCommand PrepareCommand(SqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            SqlCommand command = new SqlCommand(commandText, connection);
            command.CommandType = commandType;
            if (commandParameters != null)
                foreach (SqlParameter p in commandParameters)
                    if (p != null) command.Parameters.Add(p);
            return command;
        }

        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlCommand command = PrepareCommand(connection, commandType, commandText, commandParameters);
                int result = command.ExecuteNonQuery();
                // Clearing detaches the parameters so the same SqlParameter objects can be added
                // to another command.
                command.Parameters.Clear();
                return result;
            }
        }

        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlCommand command = PrepareCommand(connection, commandType, commandText, commandParameters);
                DataSet ds = new DataSet();
                new SqlDataAdapter(command).Fill(ds);
                command.Parameters.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 读取器关闭时连接随之关闭
        /// </summary>
        public static SqlDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            SqlConnection connection = new SqlConnection(connectionString);
            try
            {
                // Open is inside the try, so a failed open also reaches the catch. Once the reader
                // exists, closing it closes the connection.
                connection.Open();
                SqlCommand command = PrepareCommand(connection, commandType, commandText, commandParameters);
                SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                command.Parameters.Clear();
                return reader;
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlCommand command = PrepareCommand(connection, commandType, commandText, commandParameters);
                // Null when the query returns no rows.
                object result = command.ExecuteScalar();
                command.Parameters.Clear();
                return result;
            }
        }
    }

    /// <summary>
    /// 事务包装：打开连接并在其上开始事务，Complete 提交，未提交即释放时回滚
    /// </summary>
    public class TransactionWrapper : IDisposable
    {
        /// <summary>
        /// Set once in the constructor and used by every BeginTrans.
        /// </summary>
        private readonly IsolationLevel isolationLevel;
        /// <summary>
        /// True after a commit or rollback; Dispose rolls back only while it is false and a
        /// transaction exists.
        /// </summary>
        private bool completed;

        public TransactionWrapper(string connectionString, IsolationLevel isolationLevel)
        {
            this.isolationLevel = isolationLevel;
            // The connection is created here but not opened until BeginTrans.
            Connection = new SqlConnection(connectionString);
        }

        public SqlConnection Connection { get; private set; }

        public SqlTransaction Transaction { get; private set; }

        public void BeginTrans()
        {
            // Opens only when needed, so BeginTrans can be called again after Complete or Rollback
            // to start a new transaction on the open connection.
            if (Connection.State != ConnectionState.Open) Connection.Open();
            Transaction = Connection.BeginTransaction(isolationLevel);
            completed = false;
        }

        public void Complete()
        {
            // Complete and Rollback need BeginTrans first; before it, Transaction is null and both
            // throw NullReferenceException.
            Transaction.Commit();
            completed = true;
        }

        public void Rollback()
        {
            Transaction.Rollback();
            completed = true;
        }

        public void Dispose()
        {
            // Disposing after Complete only disposes the connection, while disposing after
            // BeginTrans without Complete rolls back first.
            if (Transaction != null && !completed) Transaction.Rollback();
            Connection.Dispose();
        }
    }
}

/*
 * Builds a SELECT over va_Employees from a filter and a sort order given by the caller. It returns
 * the first result table, read through SqlHelper with the connection string from DBConfig.
 */
using System.Data;
using Evvilio.CN.SysMembership.DBUtility;
using Evvilio.CN.SysMembership.Components.Config;

namespace Evvilio.CN.SysMembership.Components.DAL
{
    /// <summary>
    /// 数据访问类：员工
    /// </summary>
    public class Employee
    {
        /// <summary>
        /// Holds only the query text being built, and each call to GetDataList starts it afresh.
        /// </summary>
        private string cmdText;

        /// <summary>
        /// 按条件（不含 WHERE）和排序获取员工列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            cmdText = "SELECT * FROM va_Employees";
            // A null or empty part is left out. For example, filter "A = 1" with order "B DESC"
            // gives SELECT * FROM va_Employees WHERE A = 1 ORDER BY B DESC.
            if (!string.IsNullOrEmpty(sqlFilter))
                cmdText += " WHERE " + sqlFilter;
            if (!string.IsNullOrEmpty(orderBy))
                cmdText += " ORDER BY " + orderBy;
            return SqlHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText).Tables[0];
        }
    }
}

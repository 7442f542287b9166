/*
 * Returns va_Shop_Dict rows as the first table that SqlHelper.ExecuteDataset fills. An optional
 * WHERE and ORDER BY are appended from caller text, and the connection string comes from DBConfig.
 */
using System.Data;
using Evvilio.CN.SysMembership.DBUtility;
using Evvilio.CN.SysMembership.Components.Config;

namespace Evvilio.CN.SysMembership.Components.DAL
{
    /// <summary>
    /// 数据访问类：店铺
    /// </summary>
    public class Shop
    {
        /// <summary>
        /// Reassigned at the start of each call, so no earlier filter or order carries over.
        /// </summary>
        private string cmdText;

        /// <summary>
        /// 按条件（不含 WHERE）和排序获取店铺列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            cmdText = "SELECT * FROM va_Shop_Dict";
            // With no filter the whole table is returned. For example, filter "X = 1" alone gives
            // SELECT * FROM va_Shop_Dict WHERE X = 1.
            if (!string.IsNullOrEmpty(sqlFilter))
                cmdText += " WHERE " + sqlFilter;
            if (!string.IsNullOrEmpty(orderBy))
                cmdText += " ORDER BY " + orderBy;
            return SqlHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText).Tables[0];
        }
    }
}

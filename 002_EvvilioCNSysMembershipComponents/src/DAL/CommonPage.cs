/*
 * Reads and edits the list of common page URLs kept in the prefixed CommonPages table. Each method
 * builds its SQL text with DBConfig.Tbfix, passes caller values as parameters, and runs it through
 * SqlHelper on DBConfig.ConnectionString. That property reloads configuration through the cache on
 * every read. The write methods report success as at least one affected row.
 */
using Evvilio.CN.SysMembership.Components.Config;
using System.Data.SqlClient;
using Evvilio.CN.SysMembership.DBUtility;
using System.Data;
namespace Evvilio.CN.SysMembership.Components.DAL
{
    /// <summary>
    /// 数据访问类：常用页面管理
    /// </summary>
    public class CommonPage
    {
        /// <summary>
        /// Every call overwrites these, so they hold only the most recent command and its
        /// parameters.
        /// </summary>
        private string cmdText;
        private SqlParameter[] parms;

        /// <summary>
        /// 获取常用页面列表 
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable GetCommonPageDataList()
        {
            string orderBy = "PageURL ASC";

            cmdText = @"SELECT * FROM " + DBConfig.Tbfix + "CommonPages ORDER BY " + orderBy;
            DataSet ds = SqlHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
            // Returns the first result table, sorted by PageURL ascending; the query selects all
            // columns, so the table has whatever columns CommonPages defines.
            return ds.Tables[0];
        }

        /// <summary>
        /// 添加常用页面
        /// </summary>
        /// <param name="pageURL">页面路径</param>
        /// <returns></returns>
        public bool AddCommonPage(string pageURL)
        {
            bool result = true;

            parms = new SqlParameter[1];
            // The URL is passed as a VarChar parameter of size 300 rather than spliced into the
            // SQL text.
            parms[0] = SqlHelper.MakeInParam("@PageURL", SqlDbType.VarChar, 300, pageURL);
            cmdText = @"INSERT INTO " + DBConfig.Tbfix + @"CommonPages(PageURL)VALUES(@PageURL)";
            int effectCount = SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
            // Zero affected rows gives false; any other count gives true.
            if (effectCount == 0)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 删除常用页
        /// </summary>
        /// <param name="recordID">数据表自动增长型id</param>
        /// <returns></returns>
        public bool DeleteCommonPage(int recordID)
        {
            bool result = true;

            parms = new SqlParameter[1];
            parms[0] = SqlHelper.MakeInParam("@RecordID", SqlDbType.Int, 4, recordID);
            cmdText = @"DELETE FROM " + DBConfig.Tbfix + @"CommonPages WHERE RecordID=@RecordID";
            int effectCount = SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
            // Example: a RecordID that matches no row affects 0 rows, so the result is false.
            if (effectCount == 0)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 更改常用页面路径 
        /// </summary>
        /// <param name="recordID">数据表自动增长型id</param>
        /// <param name="pageURL">页面路径</param>
        /// <returns></returns>
        public bool UpdateCommonPage(int recordID,string pageURL) 
        {
            bool result = true;

            parms = new SqlParameter[2];
            parms[0] = SqlHelper.MakeInParam("@RecordID", SqlDbType.Int, 4, recordID);
            parms[1] = SqlHelper.MakeInParam("@PageURL", SqlDbType.VarChar, 300, pageURL);
            cmdText = @"UPDATE " + DBConfig.Tbfix + @"CommonPages SET PageURL=@PageURL WHERE RecordID=@RecordID";
            int effectCount = SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
            // Same rule as delete: false when RecordID matches no row.
            if (effectCount == 0)
            {
                result = false;
            }
            return result;
        }
    }
}

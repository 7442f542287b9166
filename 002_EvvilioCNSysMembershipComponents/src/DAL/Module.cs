/*
 * Reads and writes rows of the Modules table, whose name is DBConfig.Tbfix followed by "Modules",
 * through SqlHelper and the connection string in DBConfig. Adding a module goes through the stored
 * procedure named DBConfig.Procfix plus "AddModule". Updating and deleting run fixed SQL held in
 * fields, and the list reads build their SELECT at call time, ordered by SortIndex. Write methods
 * turn the affected-row count into a bool. GetModuleUsedCnt counts rows of the Privileges table
 * that point at a module.
 */
using System.Data;
using System.Data.SqlClient;
using Evvilio.CN.SysMembership.DBUtility;
using Evvilio.CN.SysMembership.Components.Config;

namespace Evvilio.CN.SysMembership.Components.DAL
{
	/// <summary>
	/// 模块管理
	/// </summary>
	public class Module
	{
		/// <summary>
		/// Sql脚本
		/// </summary>
		private string SQL_UPDATE_ALL=
			"UPDATE "+DBConfig.Tbfix+"Modules SET ModuleName=@ModuleName,SortIndex=@SortIndex,Icon=@Icon where ModuleID=@ModuleID";
		/// <summary>
		/// Removes only the module row; Privileges rows that reference it are not touched here, and
		/// GetModuleUsedCnt reports how many exist.
		/// </summary>
		private string SQL_DELETE=
			"DELETE FROM "+DBConfig.Tbfix+"Modules where ModuleID=@ModuleID";
		/// <summary>
		/// Column list for the list queries; it includes ICON, which the single-record list below
		/// leaves out.
		/// </summary>
		private string SQL_SELECT_FIELDS="ModuleID,ModuleName,SortIndex,ICON";
		private string SQL_SELECT_GETSINGLERECORDINFO_FIELDS="ModuleID,ModuleName,SortIndex";

		/// <summary>
		/// 存储过程名
		/// </summary>
		private string PROC_ADDMODULE=DBConfig.Procfix+"AddModule";
 

		/// <summary>
		/// Every method that uses these reassigns them first, so they hold only the last call's
		/// command text and parameters.
		/// </summary>
		private string cmdText;
		private SqlParameter[] parms;

		public Module()
		{
			
		}

		/// <summary>
		/// 新增一个指定的模块
		/// </summary>
		/// <returns>成功返回true</returns>
		public bool AddModule(string moduleName,string icon)
		{
			bool succeed=true;

			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@ModuleName",SqlDbType.VarChar,50,moduleName),
						SqlHelper.MakeInParam("@Icon",SqlDbType.VarChar,50,icon)
					};
			int ret=SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.StoredProcedure,PROC_ADDMODULE,parms);		
				
			// Only a count of exactly 0 means failure; any other value, including -1, is returned
			// as success.
			if(ret==0)
			{
				succeed=false;
			}
			
			return succeed;
		}

		/// <summary>
		/// 删除一个指定的模块
		/// </summary>
		/// <param name="moduleID">模块标识</param>
		/// <returns>成功返回true</returns>
		public bool DeleteModule(int moduleID)
		{
			bool succeed=true;

			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@ModuleID",SqlDbType.Int,4,moduleID)
					};
			cmdText=SQL_DELETE;
			int ret=SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,cmdText,parms);		
				
			// Same rule as AddModule: a count of 0, such as when no row has that ModuleID, gives
			// false.
			if(ret==0)
			{
				succeed=false;
			}
			
			return succeed;
		}

		/// <summary>
		/// 更新模块名
		/// </summary>
		/// <param name="moduleID">模块标识</param>
		/// <param name="moduleName">更新为什么样的模块名</param>
		/// <returns>成功返回true</returns>
		public bool UpdateModule(int moduleID,string moduleName,int sortIndex,string icon)
		{
			bool succeed=true;

			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@ModuleID",SqlDbType.Int,4,moduleID),
						SqlHelper.MakeInParam("@SortIndex",SqlDbType.Int,4,sortIndex),
						SqlHelper.MakeInParam("@ModuleName",SqlDbType.VarChar,50,moduleName),
						SqlHelper.MakeInParam("@Icon",SqlDbType.VarChar,50,icon)
					};
			// The update sets name, sort index and icon together, so callers must pass current
			// values for the fields they mean to keep.
			cmdText=SQL_UPDATE_ALL;
			int ret=SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,cmdText,parms);		
				
			if(ret==0)
			{
				succeed=false;
			}
			
			return succeed;
		}

		/// <summary>
		/// 获取全部的模块
		/// </summary>
		/// <returns>DataTable(模块)</returns>
		public DataTable GetModuleDataList()
		{
			string sqlCondition="SortIndex ASC";
			cmdText="SELECT "+SQL_SELECT_FIELDS+" FROM "+DBConfig.Tbfix+"Modules ORDER BY "+sqlCondition;

			return(SqlHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text,cmdText).Tables[0]);
		}

		/// <summary>
		/// 根据指定的WHERE和ORDER BY子句返回模块
		/// </summary>
		/// <returns>DataTable(模块)</returns>
		public DataTable GetModuleDataList(string sqlCondition)
		{
			string sqlOrderLeaf="SortIndex ASC";
			// sqlCondition is placed verbatim between the table name and ORDER BY, so it must be
			// empty or a full WHERE clause; "WHERE ModuleID>3" gives "... Modules WHERE ModuleID>3
			// ORDER BY SortIndex ASC".
			cmdText="SELECT "+SQL_SELECT_FIELDS+" FROM "+DBConfig.Tbfix+"Modules "+sqlCondition+" ORDER BY "+sqlOrderLeaf;

			return(SqlHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text,cmdText).Tables[0]);
		}

		/// <summary>
		/// 通过ID获取模块名
		/// </summary>
		/// <param name="moduleID">模块标识</param>
		public string GetModuleNameByID(int moduleID)
		{
			string moduleName=string.Empty;

			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@ModuleID",SqlDbType.Int,4,moduleID)
					};

			cmdText="SELECT "+SQL_SELECT_GETSINGLERECORDINFO_FIELDS+" FROM "+DBConfig.Tbfix+"Modules where ModuleID=@ModuleID";

			SqlDataReader reader=SqlHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,cmdText,parms);
                
			// Only the first row is read; if no module has that ID, the empty string set above is
			// returned.
			if (reader.Read())
			{
				moduleName=reader["ModuleName"].ToString();
			}

			reader.Close();

			return moduleName;
		}

		/// <summary>
		/// 通过ID获取该模块被使用的次数
		/// </summary>
		/// <param name="moduleID">模块标识</param>
		public int GetModuleUsedCnt(int moduleID)
		{
			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@ModuleID",SqlDbType.Int,4,moduleID)
					};

			cmdText="SELECT COUNT(*) FROM "+DBConfig.Tbfix+"Privileges where ModuleID=@ModuleID";

			// COUNT(*) comes back as an int, so the cast holds; a module that no privilege points
			// at gives 0.
			return ((int)SqlHelper.ExecuteScalar(DBConfig.ConnectionString,CommandType.Text,cmdText,parms));
		}
    }
}

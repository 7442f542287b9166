/*
 * Data access for the Privileges table, a tree whose rows carry ModuleID, ParentID, a path, a
 * depth and a leaf flag. Inserting, deleting, sorting, moving between modules and listing parent
 * nodes each call a stored procedure whose name is DBConfig.Procfix plus a suffix. This class
 * never writes PrivilegePath, PrivilegeDepth or IsLeaf itself. Updating runs inside one
 * transaction that can also copy a page URL down to direct children. Reads build SELECT text from
 * the column lists in fields and return a DataTable, a DataRow or a name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Evvilio.CN.SysMembership.DBUtility;
using Evvilio.CN.SysMembership.Components.Config;

namespace Evvilio.CN.SysMembership.Components.DAL
{
	/// <summary>
	/// 权限管理
	/// </summary>
	public class Privilege
	{
        /// <summary>
        /// 存储过程命令
        /// </summary>
		private string PROC_ADDPRIVILEGE=DBConfig.Procfix+"AddPrivilege";
		private string PROC_UPDATEPRIVILEGE=DBConfig.Procfix+"UpdatePrivilege";
		private string PROC_DELETEPRIVILEGE=DBConfig.Procfix+"DeletePrivilege";
		/// <summary>
		/// Only the parameters built in each method below are passed to these procedures.
		/// </summary>
		private string PROC_GetPrivilegeAllParentNodes=DBConfig.Procfix+"GetPrivilegeAllParentNodes";
		private string PROC_PRIVILEGESORT=DBConfig.Procfix+"PrivilegeSort";
		private string PROC_MovePrivilegeBetweenModules=DBConfig.Procfix+"MovePrivilegeBetweenModules";

		/// <summary>
		/// Sql命令
		/// </summary>
		private string SQL_SELECT_FIELDS="PrivilegeID,ModuleID,ParentID,PrivilegePath,PrivilegeDepth,IsLeaf,PrivilegeName,PrivilegeDesc,PageURL,BtnID,PrivilegeType,DefaultPageURL,Target,StateFlag,Icon,GroupNum,IsDevPriv";
		/// <summary>
		/// Same columns as SQL_SELECT_FIELDS; used by the reads that look for a single record.
		/// </summary>
		private string SQL_SELECT_GETSINGLERECORDINFO_FIELDS="PrivilegeID,ModuleID,ParentID,PrivilegePath,PrivilegeDepth,IsLeaf,PrivilegeName,PrivilegeDesc,PageURL,BtnID,PrivilegeType,DefaultPageURL,Target,StateFlag,Icon,GroupNum,IsDevPriv";

		/// <summary>
		/// Every method that uses these reassigns them first, so nothing carries over between
		/// calls.
		/// </summary>
		private string cmdText;
		private SqlParameter[] parms;

		public Privilege()
		{
		}
		#region 新增
		/// <summary>
		/// 新增一个指定的权限
		/// </summary>
		/// <returns>成功返回true</returns>
		public bool AddPrivilege(int moduleID,int parentPrivilegeID,string privilegeName,string privilegeDesc,
			string pageURL,string btnID,int privilegeTypeValue,string defaultPageURL,string target,int stateFlag,string icon,string groupNum,string isDevPriv)
		{
			// groupNum and isDevPriv arrive as strings but are bound as Int, so they must hold
			// integer text or the command fails when it runs; privilegeTypeValue is bound as
			// TinyInt, so it must fit 0 to 255.
			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@ModuleID",SqlDbType.Int,4,moduleID),
						SqlHelper.MakeInParam("@ParentID",SqlDbType.Int,4,parentPrivilegeID),
						SqlHelper.MakeInParam("@PrivilegeName",SqlDbType.VarChar,50,privilegeName),
						SqlHelper.MakeInParam("@PrivilegeDesc",SqlDbType.VarChar,200,privilegeDesc),
						SqlHelper.MakeInParam("@PageURL",SqlDbType.VarChar,300,pageURL),
						SqlHelper.MakeInParam("@BtnID",SqlDbType.VarChar,200,btnID),
						SqlHelper.MakeInParam("@PrivilegeType",SqlDbType.TinyInt,1,privilegeTypeValue),
						SqlHelper.MakeInParam("@DefaultPageURL",SqlDbType.VarChar,300,defaultPageURL),
						SqlHelper.MakeInParam("@Target",SqlDbType.VarChar,50,target),
						SqlHelper.MakeInParam("@StateFlag",SqlDbType.Int,4,stateFlag),
						SqlHelper.MakeInParam("@Icon",SqlDbType.VarChar,50,icon),
						SqlHelper.MakeInParam("@GroupNum",SqlDbType.Int,50,groupNum),
						SqlHelper.MakeInParam("@IsDevPriv",SqlDbType.Int,1,isDevPriv)
					};

            int ret = SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.StoredProcedure, PROC_ADDPRIVILEGE, parms);
            // Unlike the module class, any count of 0 or below, including -1, means failure.
            if (ret <= 0)
			{
				return false;
			}
			
			return true;
		}

        #endregion
        #region 删除
        /// <summary>
		/// 删除一个指定的权限
		/// </summary>
		public bool DeletePrivilege(int privilegeID)
		{
			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@PrivilegeID",SqlDbType.Int,4,privilegeID)
					};
            // The result reports only whether the procedure call affected at least one row.
            int ret = SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.StoredProcedure, PROC_DELETEPRIVILEGE, parms);

            if (ret <= 0)
			{
				return false;
			}
			
			return true;
		}

        #endregion
        #region 修改
        /// <summary>
		/// 修改权限
		/// </summary>
		public bool UpdatePrivilege(int moduleID,int privilegeID,int parentPrivilegeID,string privilegeName,string privilegeDesc,
			string pageURL,string btnID,int privilegeTypeValue,string defaultPageURL,string target,int stateFlag,int privilegeType_Page,string icon,string groupNum,string isDevPriv)
		{
			// A connection of its own lets the procedure and the child update share one
			// transaction; the finally block closes it on every path.
			SqlConnection conn=new SqlConnection(DBConfig.ConnectionString);
                              
			conn.Open();
			
			SqlTransaction trans = conn.BeginTransaction();
			
			try
			{
				bool ret=true;

				parms=new SqlParameter[]
							{
								SqlHelper.MakeInParam("@ModuleID",SqlDbType.Int,4,moduleID),
								SqlHelper.MakeInParam("@PrivilegeID",SqlDbType.Int,4,privilegeID),
								SqlHelper.MakeInParam("@ParentID",SqlDbType.Int,4,parentPrivilegeID),
								SqlHelper.MakeInParam("@PrivilegeName",SqlDbType.VarChar,50,privilegeName),
								SqlHelper.MakeInParam("@PrivilegeDesc",SqlDbType.VarChar,200,privilegeDesc),
								SqlHelper.MakeInParam("@PageURL",SqlDbType.VarChar,300,pageURL),
								SqlHelper.MakeInParam("@BtnID",SqlDbType.VarChar,200,btnID),
								SqlHelper.MakeInParam("@PrivilegeType",SqlDbType.TinyInt,1,privilegeTypeValue),
								SqlHelper.MakeInParam("@DefaultPageURL",SqlDbType.VarChar,300,defaultPageURL),
								SqlHelper.MakeInParam("@Target",SqlDbType.VarChar,50,target),
								SqlHelper.MakeInParam("@StateFlag",SqlDbType.Int,4,stateFlag),
								SqlHelper.MakeInParam("@Icon",SqlDbType.VarChar,50,icon),
								SqlHelper.MakeInParam("@GroupNum",SqlDbType.Int,50,groupNum),
								SqlHelper.MakeInParam("@IsDevPriv",SqlDbType.Int,1,isDevPriv)
							};

                // Whether the whole update succeeds depends only on this call affecting at least
                // one row.
                bool blnResult = (SqlHelper.ExecuteNonQuery(trans, CommandType.StoredProcedure, PROC_UPDATEPRIVILEGE, parms) > 0);

				// When the new type equals the page type value the caller passes in, every direct
				// child (ParentID = privilegeID) gets the same PageURL. With privilegeType_Page 2
				// and privilegeTypeValue 2 the children are rewritten; with 1 they are not.
				// Grandchildren are not reached.
				if(privilegeTypeValue==privilegeType_Page)
				{
                    parms = new SqlParameter[]
                            {
                                SqlHelper.MakeInParam("@PrivilegeID",SqlDbType.Int,4,privilegeID),
                                SqlHelper.MakeInParam("@PageURL",SqlDbType.VarChar,300,pageURL)
                            };
                    cmdText = "UPDATE " + DBConfig.Tbfix + "Privileges SET PageURL=@PageURL WHERE ParentID=@PrivilegeID";
                    // This affected count is ignored, so a page with no children still commits.
                    SqlHelper.ExecuteNonQuery(trans, CommandType.Text, cmdText, parms);
                }

                if (!blnResult)
                {
                    ret = false;
                }

                // Commit or rollback covers both statements together: if the procedure touched no
                // row, the child URL change is undone as well.
                if (ret)
                {
                    trans.Commit();
                }
                else
                {
                    trans.Rollback();
                }

                return ret;
            }
            catch (Exception Ex)
            {
                // Any failure undoes both statements, and the error is rethrown with the method
                // name prefixed to the original message.
                if (trans != null)
                {
                    trans.Rollback();
                }
                throw new Exception("DAL.Privilege.UpdatePrivilege : " + Ex.Message);
            }
            finally
            {
                conn.Close();
            }

			
		}

        #endregion
        #region 获取信息
        /// <summary>
        /// 根据指定的WHERE和ORDER BY子句返回权限
		/// </summary>
		/// <returns>DataTable(权限表记录)</returns>
		public DataTable GetPrivilegeDataList(string sqlCondition)
		{
			// sqlCondition goes in verbatim before ORDER BY SortIndex ASC, so it must be empty or
			// a full WHERE clause such as "WHERE ModuleID=1".
			cmdText="SELECT "+SQL_SELECT_FIELDS+" FROM "+DBConfig.Tbfix+"Privileges "+sqlCondition+" ORDER BY SortIndex ASC";

			return(SqlHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text,cmdText).Tables[0]);
		}
        
		/// <summary>
		/// 通过权限ID获得权限信息
		/// </summary>
		public DataRow GetPrivilegeRow(int privilegeID)
		{
			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@PrivilegeID",SqlDbType.Int,4,privilegeID)
					};

			cmdText="SELECT "+SQL_SELECT_GETSINGLERECORDINFO_FIELDS+" FROM "+DBConfig.Tbfix+"Privileges where PrivilegeID=@PrivilegeID";

			DataTable dataTable= SqlHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text,cmdText,parms).Tables[0];
			// Returns the first matching row, or null when no row has that ID, so callers must
			// check for null.
			if(dataTable.Rows.Count>0)
			{
				return dataTable.Rows[0];
			}

			return null;
		}

		/// <summary>
		/// 通过页面URL获取一权限名
		/// </summary>
		public string GetPrivilegeNameOfPageByPageURL(string pageURL,int privilegeType_Page)
		{
			string privilegeName=string.Empty;

			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@PageURL",SqlDbType.NVarChar,300,pageURL)
					};

			// The page type is written into the SQL text as a number while the URL is bound as a
			// parameter. Only the first matching row's name is used, and an empty string comes
			// back when none match.
			cmdText="SELECT "+SQL_SELECT_GETSINGLERECORDINFO_FIELDS+" FROM "+DBConfig.Tbfix+"Privileges where PageURL=@PageURL AND PrivilegeType="+ privilegeType_Page +"";

			SqlDataReader reader=SqlHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,cmdText,parms);
                
			if (reader.Read())
			{
				privilegeName=reader["PrivilegeName"].ToString();
			}

			reader.Close();

			return privilegeName;
		}

		/// <summary>
		/// 通过权限ID获取其以上的全部父节点
		/// </summary>
		public DataTable GetPrivilegeAllParentNodes(int privilegeID)
		{
			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@PrivilegeID",SqlDbType.Int,4,privilegeID)
					};

			// Only the first result set from the procedure is returned; its rows and their order
			// are whatever the procedure produces.
			DataTable dataTable=SqlHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.StoredProcedure,PROC_GetPrivilegeAllParentNodes,parms).Tables[0];

			return(dataTable);
		}
        #endregion
        #region 排序位置调整
        /// <summary>
		/// 调整权限位置
		/// </summary>
		/// <param name="privilegeID">权限标识</param>
		/// <param name="parentID">上级权限标识</param>
		/// <param name="cmdName">命令</param>
		/// <returns>成功返回true</returns>
		public bool PrivilegeSort(int privilegeID,int parentID,string cmdName)
		{
			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@PrivilegeID",SqlDbType.Int,4,privilegeID),
						SqlHelper.MakeInParam("@ParentID",SqlDbType.Int,4,parentID),
						SqlHelper.MakeInParam("@CmdName",SqlDbType.VarChar,10,cmdName)
					};

			// The affected count is ignored, so true comes back whenever the call does not throw;
			// cmdName is bound as VarChar with size 10.
			SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.StoredProcedure,PROC_PRIVILEGESORT,parms);
			return true;
		}

		/// <summary>
		/// 将权限（连同其下级权限）转移到另一模块的指定上级权限下
		/// </summary>
		public bool MovePrivilegeBetweenModules(int privilegeID,int targetModuleID,int targetParentID)
		{
			parms=new SqlParameter[]
					{
						SqlHelper.MakeInParam("@PrivilegeID",SqlDbType.Int,4,privilegeID),
						SqlHelper.MakeInParam("@TargetModuleID",SqlDbType.Int,4,targetModuleID),
						SqlHelper.MakeInParam("@TargetParentID",SqlDbType.Int,4,targetParentID)
					};

			// True when the procedure reports at least one affected row; 0 or -1 give false.
			return SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.StoredProcedure,PROC_MovePrivilegeBetweenModules,parms)>0;
		}
        #endregion
    }
}

/*
 * Reads and writes role records and role-to-privilege links in SQL Server tables whose names start
 * with DBConfig.Tbfix, and adds roles through a stored procedure whose name starts with
 * DBConfig.Procfix. Each method builds its parameter array and SQL text into the shared parms and
 * cmdText fields, then runs them through SqlHelper against DBConfig.ConnectionString. Because
 * those fields are shared, they only hold what the latest call set. Write methods turn an
 * affected-row count of zero into false. GrantPrivileges replaces a role's privileges for one
 * module inside a single transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using System.Collections.Generic;
using Evvilio.CN.SysMembership.DBUtility;
using Evvilio.CN.SysMembership.Components.Config ;

namespace Evvilio.CN.SysMembership.Components.DAL
{
	/// <summary>
	/// 数据访问类:Role
	/// </summary>
	public class Role
    {
        string PROC_ADDROLE = DBConfig.Procfix + "AddRole";
        string SQL_UPDATE_ALL = "UPDATE " + DBConfig.Tbfix + "Roles SET RoleName=@RoleName,RoleDesc=@RoleDesc,StateFlag=@StateFlag where RoleID=@RoleID";
        string SQL_DELETE = "DELETE FROM " + DBConfig.Tbfix + "Roles where RoleID=@RoleID";
        /// <summary>
        /// Both select lists are identical; GetRoleDataList uses the first one and GetRoleRow uses
        /// the second.
        /// </summary>
        string SQL_SELECT_FIELDS = "RoleID,RoleName,RoleDesc,SortIndex,StateFlag,HasGlobalDataPrivs";
        string SQL_SELECT_GETSINGLERECORDINFO_FIELDS = "RoleID,RoleName,RoleDesc,SortIndex,StateFlag,HasGlobalDataPrivs";
        string SQL_UPDATE_DATAPRIVS = "UPDATE " + DBConfig.Tbfix + "Roles SET HasGlobalDataPrivs=@HasGlobalDataPrivs where RoleID=@RoleID";
        /// <summary>
        /// Scratch fields that every method overwrites before it runs a query, so they carry no
        /// meaning between calls.
        /// </summary>
        string cmdText;
        SqlParameter[] parms ;

        #region | 常规方法 |

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="roleName">角色名称</param>
        /// <param name="roleDesc">描述</param>
        /// <param name="stateFlag">是否启用该角色</param>
        /// <returns></returns>
        public bool AddRole(string roleName, string roleDesc, int stateFlag)
        {
            bool flag = true;
            parms = new SqlParameter[]{SqlHelper.MakeInParam("@RoleName",SqlDbType.VarChar,50,roleName), 
                   SqlHelper.MakeInParam("@RoleDesc",SqlDbType.VarChar,200,roleDesc),
			       SqlHelper.MakeInParam("@StateFlag",SqlDbType.Int,4,stateFlag)};
            // Only an exact 0 maps to false, so a -1 count still returns true. ADO.NET reports -1
            // when no row count comes back.
            int retval = SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.StoredProcedure, PROC_ADDROLE, parms);
            if (retval == 0)
                flag = false;

            return flag;
        }

        /// <summary>
        /// 删除角色
        /// </summary>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public bool DeleteRole(int roleID)
        {
            bool flag = true;
            parms = new SqlParameter[]{SqlHelper.MakeInParam("@RoleID",SqlDbType.Int,4,roleID)};
            cmdText = SQL_DELETE;
            // Deleting an ID that matches no row affects 0 rows and returns false.
            int i = SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text,cmdText,parms);
            if (i == 0)
                flag = false;

            return flag;
        }

         public bool UpdateRole(int roleID, string roleName, string roleDesc, int stateFlag)
        {
            bool flag = true;
            // The parameters are listed in a different order than in SQL_UPDATE_ALL, which is
            // harmless because SqlClient binds text-command parameters by name.
            parms = new SqlParameter[]{
				SqlHelper.MakeInParam("@RoleID", SqlDbType.Int, 4, roleID),
				SqlHelper.MakeInParam("@RoleDesc", SqlDbType.VarChar, 200, roleDesc),
				SqlHelper.MakeInParam("@RoleName", SqlDbType.VarChar, 50, roleName),
				SqlHelper.MakeInParam("@StateFlag", SqlDbType.Int, 4, stateFlag)};
            cmdText = SQL_UPDATE_ALL;
            int i = SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
            if (i == 0)
                flag = false;

            return flag;
        }

        /// <summary>
        /// 获取角色数据列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetRoleDataList(string sqlCondition)
        {
            string sqlSortField = "SortIndex ASC";

            // sqlCondition is inserted verbatim after the table name, so it must be empty or a
            // complete WHERE clause such as "WHERE StateFlag=1". An empty string returns every
            // role ordered by SortIndex.
            cmdText = "SELECT " + SQL_SELECT_FIELDS + " FROM " + DBConfig.Tbfix + "Roles " + sqlCondition + " ORDER BY " + sqlSortField;
            DataTable dt = SqlHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText).Tables[0];
            return dt;
        }

        /// <summary>
        /// 取得分页的角色数据表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlCondition"></param>
        /// <returns></returns>
        public DataTable GetRoleDataList(int currPage, int pageSize, string sqlCondition)
        {
            try
            {
                string sqlSortField = "SortIndex ASC";
                // 分页获取数据

                cmdText = "SELECT " + SQL_SELECT_FIELDS + " FROM " + DBConfig.Tbfix + "Roles " + sqlCondition + " ORDER BY " + sqlSortField;
                // Pages count from 1: for currPage 3 and pageSize 10 the start offset is (3-1)*10
                // = 20 and 10 rows are requested.
                DataTable dt = SqlHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, (currPage - 1) * pageSize, pageSize).Tables[0];
                return dt;
            }
            catch (Exception ex)
            {
                // The rethrow keeps only the original message under a method prefix, so the
                // original exception type and stack trace are lost to callers.
                throw new Exception("DAL.Role.GetRoleDataList : " + ex.Message);
            }
        }

        /// <summary>
        /// 返回角色信息的总数
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <returns></returns>
        public int GetRoleDataListCnt(string sqlCondition)
        {
            try
            {
                cmdText = "SELECT COUNT(*) FROM " + DBConfig.Tbfix + "Roles " + sqlCondition;
                // COUNT(*) comes back as an int, so the cast holds. Pass the same sqlCondition as
                // the paged call so the total matches the pages.
                int recordCount = (int)SqlHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText);
                return recordCount;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Role.GetRoleDataListCnt : " + ex.Message);
            }
        }

        /// <summary>
        /// 获取单个角色的信息
        /// </summary>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public DataRow GetRoleRow(int roleID)
        {
            parms = new SqlParameter[]{
					SqlHelper.MakeInParam("@RoleID", SqlDbType.Int, 4, roleID)};

            cmdText = "SELECT " + SQL_SELECT_GETSINGLERECORDINFO_FIELDS + " FROM " + DBConfig.Tbfix + "Roles where RoleID=@RoleID";
            DataTable dt = SqlHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, parms).Tables[0];
            // Returns null when no role has this ID. RoleID is used as a key here, so at most the
            // first matching row is returned.
            if (dt.Rows.Count > 0)
                return dt.Rows[0];
            return null;
        }

        /// <summary>
        /// 授权
        /// </summary>
        /// <param name="roleID">角色</param>
        /// <param name="moduleID">模块</param>
        /// <param name="privilegeIDs">授予的权限</param>
        /// <returns></returns>
        public bool GrantPrivileges(int roleID, int moduleID, List<string> privilegeIDs)
        {
            // The connection is opened here rather than by SqlHelper so that the delete and all
            // inserts share one transaction; the finally block closes it.
            SqlConnection connection = new SqlConnection(DBConfig.ConnectionString);
            connection.Open();
            SqlTransaction trans = connection.BeginTransaction();
            try
            {
                bool isSuccessful = true;
                bool perIsOk = true;
                parms = new SqlParameter[]{
					SqlHelper.MakeInParam("@RoleID", SqlDbType.Int, 4, roleID),
					SqlHelper.MakeInParam("@ModuleID", SqlDbType.Int, 4, moduleID)};
                // All existing links for this role and module are removed first, so privilegeIDs
                // replaces rather than extends the set. An empty list leaves the module with no
                // privileges and still commits.
                cmdText = "DELETE FROM " + DBConfig.Tbfix + "Role_R_Privilege where RoleID=@RoleID AND ModuleID=@ModuleID";
                SqlHelper.ExecuteNonQuery(trans,CommandType.Text,cmdText,parms);

                // One command is reused for every insert. The parameters are cleared after each
                // insert so the next pass can add the same parameter names again.
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = trans;
                cmd.Connection = trans.Connection;
                for (int i = 0; i < privilegeIDs.Count; i++)
                {
                    try
                    {
                        // Each string ID is bound as an Int parameter and converted when the
                        // command executes. A non-numeric entry throws, the catch below sets
                        // perIsOk to false, and the whole grant is rolled back.
                        object privilegeID = privilegeIDs[i];
                        cmd.Parameters.Add(SqlHelper.MakeInParam("@RoleID", SqlDbType.Int, 4, roleID));
                        cmd.Parameters.Add(SqlHelper.MakeInParam("@ModuleID", SqlDbType.Int, 4, moduleID));
                        cmd.Parameters.Add(SqlHelper.MakeInParam("@PrivilegeID", SqlDbType.Int, 4, privilegeID));
                        cmd.CommandText = "INSERT INTO " + DBConfig.Tbfix + "Role_R_Privilege(RoleID,ModuleID,PrivilegeID)VALUES(@RoleID,@ModuleID,@PrivilegeID)";
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                    catch
                    {
                        // The first failed insert stops the loop. Rows inserted earlier stay
                        // uncommitted and are discarded by the rollback below.
                        perIsOk = false;
                        break;
                    }
                }

                if (perIsOk == false)
                    isSuccessful = false;

                // The commit happens only if every insert succeeded. A rollback also undoes the
                // delete above, so the module keeps its previous privileges and the method returns
                // false.
                if (isSuccessful == true)
                    trans.Commit();
                else
                    trans.Rollback();
                
                return isSuccessful;
            }
            catch (Exception ex)
            {
                // This path handles exceptions raised outside the per-insert catch, such as from
                // the delete or the commit. It rolls back and rethrows with a method-name prefix.
                if (trans != null)
                    trans.Rollback();                
                throw new Exception("DAL.Privilege.GrantPrivileges : " + ex.Message);
            }
            finally
            {
                // The close runs on every exit path, including the normal return and the rethrow.
                if (connection.State != ConnectionState.Closed)
                    connection.Close();
            }
        }

        /// <summary>
        /// 获取角色授权的权限
        /// </summary>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public DataTable GetPrivilegeIDsOfRole(int roleID)
        {
            parms = new SqlParameter[]{
					SqlHelper.MakeInParam("@RoleID", SqlDbType.Int, 4, roleID)};

            // Returns the role's privilege links across all modules. The overload below narrows
            // the result to one module, matching the rows that GrantPrivileges writes.
            cmdText = "SELECT PrivilegeID,ModuleID FROM " + DBConfig.Tbfix + "Role_R_Privilege where RoleID=@RoleID";
            DataTable dt = SqlHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, parms).Tables[0];
            return dt;
        }

        public DataTable GetPrivilegeIDsOfRole(int roleID, int moduleID)
        {
            parms = new SqlParameter[]{
					SqlHelper.MakeInParam("@RoleID", SqlDbType.Int, 4, roleID),
                    SqlHelper.MakeInParam("@ModuleID", SqlDbType.Int, 4, moduleID)};

            // This returns the same two columns as the role-wide overload, so callers can treat
            // both results alike.
            cmdText = "SELECT PrivilegeID,ModuleID FROM " + DBConfig.Tbfix + "Role_R_Privilege where RoleID=@RoleID AND ModuleID=@ModuleID";
            DataTable dt = SqlHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, parms).Tables[0];
            return dt;
        }


        /// <summary>
        /// 获取角色关联的用户
        /// </summary>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public DataTable GetUsersByRole(int roleID)
        {
            parms = new SqlParameter[] { SqlHelper.MakeInParam("@RoleID", SqlDbType.Int, 4, roleID) };

            // SELECT * returns whatever columns User_R_Role has. An empty table means no users are
            // linked to the role.
            cmdText = "SELECT * FROM " + DBConfig.Tbfix + "User_R_Role where RoleID=@RoleID";
            DataTable dt = SqlHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, parms).Tables[0];
            return dt;
        }

        /// <summary>
        /// 角色名称是否已经存在
        /// </summary>
        /// <param name="roleName"></param>
        /// <returns></returns>
        public bool RoleNameExists(string roleName)
        {
            parms = new SqlParameter[] {
                SqlHelper.MakeInParam("@RoleName", SqlDbType.VarChar,50,roleName) };
            cmdText = "SELECT COUNT(*) FROM " + DBConfig.Tbfix + "Roles WHERE RoleName=@RoleName";
            // The name is compared through a parameter, so any text in roleName is matched as a
            // value. Any count above zero means the name is taken.
            int count = (int)SqlHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
            if (count > 0)
                return true;
            return false;
        }

        public bool UpdateDataPrivs(int roleID, string hasGlobalDataPrivs)
        {
            bool flag = true;
            // @HasGlobalDataPrivs is declared as VarChar of size 1, so the flag is a
            // single-character value. Only the flag column is updated, and a RoleID matching no
            // row returns false.
            parms = new SqlParameter[]{
				SqlHelper.MakeInParam("@RoleID", SqlDbType.Int, 4, roleID),
                SqlHelper.MakeInParam("@HasGlobalDataPrivs", SqlDbType.VarChar, 1, hasGlobalDataPrivs)
                };
                
            cmdText = SQL_UPDATE_DATAPRIVS;
            int i = SqlHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
            if (i == 0)
                flag = false;

            return flag;
        }
        #endregion
    }
}

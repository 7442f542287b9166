/*
 * Stores and reads user accounts in the prefixed Users table, keeps the user-to-role link table
 * and the employee login-shop table in step with it, and answers privilege, module and shop
 * questions by joining a user through roles to privileges. Write methods open their own connection
 * and transaction, run the main statement through DBUtility.SqlHelper on that transaction, then
 * reuse one SqlCommand on the same connection for link rows, committing only when every step
 * reported success. Read methods pass the connection string to SqlHelper instead. Several lookups
 * call GetUserRoles first and, when a role name lowercases to "administrators", skip the role
 * joins and return unfiltered rows. The fields cmdText and parms are overwritten by every call, so
 * two concurrent calls on one instance would replace each other's statement and parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Evvilio.CN.SysMembership.Components.DAL
{
    /// <summary>
    /// Most public methods catch any exception and throw a new Exception whose message is the
    /// method label plus the original message text, so callers see a plain Exception rather than
    /// SqlException.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Holds the SQL text of the statement being run; each method assigns it before executing,
        /// and the privilege and shop lookups append it to error messages, so after a failure it
        /// shows the statement that failed.
        /// </summary>
        private string cmdText;
        /// <summary>
        /// Parameters for the statement in cmdText; replaced per call, and GetUserRoles,
        /// GetUserInfo and the other helpers overwrite it, so a caller must build its own
        /// parameters after calling them.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// Column list and parameter names line up one to one with the twelve parameters built by
        /// GetParameters, so any column added here needs a matching parameter there.
        /// </summary>
        private string SQL_INSERT_ALL = "INSERT INTO " + Config.DBConfig.Tbfix + "Users(Password,Nickname,Email,CreateTime,Remark,LastLoginTime,LastLoginIP,LoginCount,State,EmployeeNo,ShopPriv,UserID)VALUES(@Password,@Nickname,@Email,@CreateTime,@Remark,@LastLoginTime,@LastLoginIP,@LoginCount,@State,@EmployeeNo,@ShopPriv,@UserID)";
        private string SQL_UPDATE_ALL = "UPDATE " + Config.DBConfig.Tbfix + "Users SET Password=@Password,Nickname=@Nickname,Email=@Email,CreateTime=@CreateTime,Remark=@Remark,LastLoginTime=@LastLoginTime,LastLoginIP=@LastLoginIP,LoginCount=@LoginCount,State=@State,ShopPriv=@ShopPriv EmployeeNo=@EmployeeNo where UserID=@UserID";
        private string SQL_DELETE = "DELETE FROM " + Config.DBConfig.Tbfix + "Users where UserID=@UserID";
        private string SQL_SELECT_FIELDS = "UserID,Password,Nickname,Email,CreateTime,Remark,LastLoginTime,LastLoginIP,LoginCount,State,EmployeeNo";
        private string SQL_SELECT_GETSINGLERECORDINFO_FIELDS = "UserID,Password,Nickname,Email,CreateTime,Remark,LastLoginTime,LastLoginIP,LoginCount,State,EmployeeNo";

        /// <summary>
        /// Creates the user row, its role links and, when ShopPriv is "3", its explicit login shops
        /// inside one transaction, returning true only if all of them succeeded and were committed.
        /// roleIDArray must be non-null, and shopCodeArray must be non-null when ShopPriv is "3";
        /// otherwise the Length access throws and a wrapped exception comes out.
        /// </summary>
        public bool AddUser(Model.UserInfo userInfo, string[] roleIDArray, string[] shopCodeArray)
        {
            // The connection is opened and the transaction begun outside the try, so a failure to
            // connect escapes unwrapped and without the method label.
            SqlConnection cn = new SqlConnection(Config.DBConfig.ConnectionString);
            cn.Open();
            SqlTransaction tran = cn.BeginTransaction();
            try
            {
                bool result = true;
                bool isInsertSuccess = true;
                bool isInsertRoleSuccess = true;
                bool isInsertShopSuccess = true;
                // Builds all twelve parameters from userInfo; they go only to the Users insert,
                // the link rows get their own parameters below.
                this.parms = this.GetParameters(userInfo);
                this.cmdText = this.SQL_INSERT_ALL;
                // Success means at least one row was inserted; zero rows makes the method roll
                // back and return false.
                isInsertSuccess = DBUtility.SqlHelper.ExecuteNonQuery(tran, CommandType.Text, this.cmdText, this.parms) > 0;
                // One command serves every link insert; it must carry both cn and tran, because
                // SqlClient refuses to run a command on a connection with a pending local
                // transaction unless that transaction is set on it.
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = cn;
                myCommand.Transaction = tran;
                myCommand.CommandType = CommandType.Text;
                // Links are inserted one role at a time; the first failure sets the flag and stops
                // the loop, and the rows already inserted are discarded with the rollback further
                // down.
                for (int i = 0; i < roleIDArray.Length; i++)
                {
                    try
                    {
                        string roleID = roleIDArray[i];
                        this.cmdText = "INSERT INTO " + Config.DBConfig.Tbfix + "User_R_Role(UserID,RoleID)" + "VALUES(@UserID,@RoleID)";
                        myCommand.CommandText = this.cmdText;
                        // Clearing is required on every pass, because AddWithValue would otherwise
                        // add a second @UserID and @RoleID to the same command.
                        myCommand.Parameters.Clear();
                        // A null UserID is sent as an empty string so the parameter always carries
                        // a value.
                        myCommand.Parameters.AddWithValue("@UserID", userInfo.UserID ?? string.Empty);
                        myCommand.Parameters.AddWithValue("@RoleID", roleID);
                        myCommand.ExecuteNonQuery();
                    }
                    catch
                    {
                        // The exception itself is swallowed here; only the flag reports the
                        // failure, and the caller sees a plain false.
                        isInsertRoleSuccess = false;
                        break;
                    }
                }

                // ShopPriv "3" is the mode that uses an explicit list of login shops; for "1", "2"
                // or anything else no rows go into the shop table and shopCodeArray is ignored.
                if (userInfo.ShopPriv == "3")
                {
                    for (int i = 0; i < shopCodeArray.Length; i++)
                    {
                        try
                        {
                            string shopCode = shopCodeArray[i];
                            // The shop table name is used as written, without the Tbfix prefix
                            // applied to the Users and role tables.
                            this.cmdText = "INSERT INTO va_Employee_CanLogin_Shops(Employee_Code,Shop_Code)VALUES(@EmployeeCode,@ShopCode)";
                            myCommand.CommandText = this.cmdText;
                            myCommand.Parameters.Clear();
                            // Shop rows are keyed by the employee number, not by UserID, so
                            // GetUserCanLoginShops finds them through the user's EmployeeNo.
                            myCommand.Parameters.AddWithValue("@EmployeeCode", userInfo.EmployeeNo ?? string.Empty);
                            myCommand.Parameters.AddWithValue("@ShopCode", shopCode ?? string.Empty);
                            myCommand.ExecuteNonQuery();
                        }
                        catch
                        {
                            isInsertShopSuccess = false;
                            break;
                        }
                    }
                }

                // All three flags start true and only a failure flips one, so empty role and shop
                // arrays still count as success.
                if (!isInsertSuccess || !isInsertRoleSuccess || !isInsertShopSuccess)
                {
                    result = false;
                }
                if (result)
                {
                    // Example: with roles {"R1","R2"} where the insert of "R2" throws,
                    // isInsertRoleSuccess becomes false, result becomes false, and the rollback
                    // removes the user row and the "R1" link, returning false.
                    tran.Commit();
                }
                else
                {
                    tran.Rollback();
                }
                return result;
            }
            catch (Exception ex)
            {
                // No explicit rollback happens on this path; SqlConnection.Close in the finally
                // block rolls back the still-pending transaction.
                throw new Exception("DAL.User.AddUser : " + ex.Message);
            }
            finally
            {
                cn.Close();
            }
        }

        /// <summary>
        /// Replaces the user's row, role set and login-shop set in one transaction: the Users row
        /// is updated, every existing role link and shop row is deleted, then the arrays are
        /// inserted again, so the arrays become the complete new sets rather than additions.
        /// </summary>
        public bool UpdateUser(Model.UserInfo userInfo, string[] roleIDArray, string[] shopCodeArray)
        {
            SqlConnection cn = new SqlConnection(Config.DBConfig.ConnectionString);
            cn.Open();
            SqlTransaction tran = cn.BeginTransaction();
            try
            {
                bool result = true;
                bool isUpdateSuccess = true;
                bool isUpdateRoleSuccess = true;
                bool isUpdateShopSuccuess = true;
                this.parms = this.GetParameters(userInfo);
                // The statement updates ShopPriv and EmployeeNo along with the other columns;
                // UserID only selects the row, so an ID cannot be changed through this method.
                this.cmdText = "UPDATE " + Config.DBConfig.Tbfix + "Users SET Password=@Password,Nickname=@Nickname,Email=@Email,CreateTime=@CreateTime,Remark=@Remark,LastLoginTime=@LastLoginTime,LastLoginIP=@LastLoginIP,LoginCount=@LoginCount,State=@State,ShopPriv=@ShopPriv,EmployeeNo=@EmployeeNo where UserID=@UserID";
                // Zero affected rows, such as for an unknown UserID, makes the method roll back
                // everything below and return false.
                isUpdateSuccess = DBUtility.SqlHelper.ExecuteNonQuery(tran, CommandType.Text, this.cmdText, this.parms) > 0;
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = cn;
                myCommand.Transaction = tran;
                myCommand.CommandType = CommandType.Text;
                // Deleting all links before the loop is what makes the update a full replacement;
                // an empty roleIDArray leaves the user with no roles. This delete has no inner
                // catch, so its failure goes to the outer catch.
                this.cmdText = "DELETE FROM " + Config.DBConfig.Tbfix + "User_R_Role WHERE UserID=@UserID";
                myCommand.CommandText = this.cmdText;
                myCommand.Parameters.Clear();
                myCommand.Parameters.AddWithValue("@UserID", userInfo.UserID ?? string.Empty);
                myCommand.ExecuteNonQuery();

                // Same per-role insert as in AddUser; the first failing insert stops the loop and
                // forces the rollback of the whole update.
                for (int i = 0; i < roleIDArray.Length; i++)
                {
                    try
                    {
                        string roleID = roleIDArray[i];
                        this.cmdText = "INSERT INTO " + Config.DBConfig.Tbfix + "User_R_Role(UserID,RoleID)" + "VALUES(@UserID,@RoleID)";
                        myCommand.CommandText = this.cmdText;
                        myCommand.Parameters.Clear();
                        myCommand.Parameters.AddWithValue("@UserID", userInfo.UserID ?? string.Empty);
                        myCommand.Parameters.AddWithValue("@RoleID", roleID);
                        myCommand.ExecuteNonQuery();
                    }
                    catch
                    {
                        isUpdateRoleSuccess = false;
                        break;
                    }
                }
                //店铺权限
                this.cmdText = "DELETE FROM va_Employee_CanLogin_Shops WHERE Employee_Code=@EmployeeCode";
                myCommand.CommandText = this.cmdText;
                myCommand.Parameters.Clear();
                // Shop rows for the employee are cleared whatever ShopPriv now is, so moving a
                // user away from "3" leaves no explicit shops behind.
                myCommand.Parameters.AddWithValue("@EmployeeCode", userInfo.EmployeeNo ?? string.Empty);
                myCommand.ExecuteNonQuery();

                // Only ShopPriv "3" re-inserts explicit shops; for other values the table stays
                // empty for this employee after the delete above.
                if (userInfo.ShopPriv == "3")
                {
                    for (int i = 0; i < shopCodeArray.Length; i++)
                    {
                        try
                        {
                            string shopCode = shopCodeArray[i];
                            this.cmdText = "INSERT INTO va_Employee_CanLogin_Shops(Employee_Code,Shop_Code)VALUES(@EmployeeCode,@ShopCode)";
                            myCommand.CommandText = this.cmdText;
                            myCommand.Parameters.Clear();
                            myCommand.Parameters.AddWithValue("@EmployeeCode", userInfo.EmployeeNo ?? string.Empty);
                            myCommand.Parameters.AddWithValue("@ShopCode", shopCode ?? string.Empty);
                            myCommand.ExecuteNonQuery();
                        }
                        catch
                        {
                            isUpdateShopSuccuess = false;
                            break;
                        }
                    }
                }

                // Example: the Users update hits one row, both loops finish, so all flags stay
                // true and the commit makes the new role and shop sets visible together.
                if (!isUpdateSuccess || !isUpdateRoleSuccess || !isUpdateShopSuccuess)
                {
                    result = false;
                }
                if (result)
                {
                    tran.Commit();
                }
                else
                {
                    tran.Rollback();
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any exception outside the per-row catches lands here, so the row update, link
                // deletes and partial inserts are undone before the wrapped exception is thrown.
                if (tran != null)
                {
                    tran.Rollback();
                }
                throw new Exception("DAL.User.UpdateUser : " + ex.Message);
            }
            finally
            {
                cn.Close();
            }
        }

        public bool UpdateUser(Model.UserInfo userInfo)
        {
            SqlConnection cn = new SqlConnection(Config.DBConfig.ConnectionString);
            cn.Open();
            SqlTransaction tran = cn.BeginTransaction();
            try
            {
                bool result = true;
                bool isUpdateSuccess = true;
                this.parms = this.GetParameters(userInfo);
                this.cmdText = "UPDATE " + Config.DBConfig.Tbfix + "Users SET Password=@Password,Nickname=@Nickname,Email=@Email,CreateTime=@CreateTime,Remark=@Remark,LastLoginTime=@LastLoginTime,LastLoginIP=@LastLoginIP,LoginCount=@LoginCount,State=@State,EmployeeNo=@EmployeeNo where UserID=@UserID";
                // Returns false and rolls back when no row has the given UserID; the transaction
                // covers a single statement.
                isUpdateSuccess = DBUtility.SqlHelper.ExecuteNonQuery(tran, CommandType.Text, this.cmdText, this.parms) > 0;
                if (!isUpdateSuccess)
                {
                    result = false;
                }
                if (result)
                {
                    tran.Commit();
                }
                else
                {
                    tran.Rollback();
                }
                return result;
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw new Exception("DAL.User.UpdateUser : " + ex.Message);
            }
            finally
            {
                cn.Close();
            }
        }

        /// <summary>
        /// Removes the user row and its role links together; login-shop rows keyed by EmployeeNo
        /// are not touched here.
        /// </summary>
        public bool DeleteUser(string userID)
        {
            SqlConnection cn = new SqlConnection(Config.DBConfig.ConnectionString);
            cn.Open();
            SqlTransaction tran = cn.BeginTransaction();            
            try
            {
                bool result = true;
                bool isDeleteSuccess = true;                
                // One parameter array serves both deletes, since both statements filter on @UserID
                // alone.
                this.parms = new SqlParameter[]
				{DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID)};
                this.cmdText = "DELETE FROM " + Config.DBConfig.Tbfix + "Users where UserID=@UserID";
                isDeleteSuccess = DBUtility.SqlHelper.ExecuteNonQuery(tran, CommandType.Text, this.cmdText, this.parms) > 0;
                this.cmdText = "DELETE FROM " + Config.DBConfig.Tbfix + "User_R_Role WHERE UserID=@UserID";
                // The count from the link delete is ignored; only the Users delete decides the
                // result, so a user with no links still deletes successfully.
                DBUtility.SqlHelper.ExecuteNonQuery(tran, CommandType.Text, this.cmdText, this.parms);
                // If no Users row matched, the rollback also undoes any link rows removed by the
                // second statement, so links for an unknown ID stay in place.
                if (!isDeleteSuccess)
                {
                    result = false;
                }
                if (result)
                {
                    tran.Commit();
                }
                else
                {
                    tran.Rollback();
                }
                return result;
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw new Exception("DAL.User.DeleteUser : " + ex.Message);
            }
            finally
            {
                cn.Close();
            }
        }

        /// <summary>
        /// Returns a filled UserInfo for a matching row and an unfilled new UserInfo when none
        /// matches, so callers get an object rather than null and must check its fields to tell the
        /// cases apart.
        /// </summary>
        public Model.UserInfo GetUserInfo(string userID)
        {
            try
            {
                Model.UserInfo userInfo = new Model.UserInfo();
                this.parms = new SqlParameter[] { DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID) };
                this.cmdText = "SELECT * FROM " + Config.DBConfig.Tbfix + "Users WHERE UserID=@UserID";
                // The using statement covers only the if statement below, so the reader is
                // disposed before userInfo is returned.
                using (SqlDataReader reader = DBUtility.SqlHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms))
                if (reader.Read())
                {
                    userInfo.UserID = reader["UserID"].ToString();
                    userInfo.Password = reader["Password"].ToString();
                    userInfo.Nickname = reader["Nickname"].ToString();
                    userInfo.Email = reader["Email"].ToString();
                    // Dates go through their string form; a DBNull column gives an empty string,
                    // which DateTime.Parse rejects, and that surfaces as a wrapped exception.
                    userInfo.CreateTime = DateTime.Parse(reader["CreateTime"].ToString());
                    userInfo.Remark = reader["Remark"].ToString();
                    userInfo.LastLoginTime = DateTime.Parse(reader["LastLoginTime"].ToString());
                    userInfo.LastLoginIP = reader["LastLoginIP"].ToString();
                    // These unboxing casts need the columns to be SQL int and tinyint exactly; a
                    // DBNull or a different numeric type throws InvalidCastException.
                    userInfo.LoginCount = (int)reader["LoginCount"];
                    userInfo.State = (byte)reader["State"];
                    userInfo.EmployeeNo = reader["EmployeeNo"].ToString();
                    userInfo.ShopPriv = reader["ShopPriv"].ToString();
                }
                return userInfo;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserInfo : " + ex.Message);
            }
        }

        /// <summary>
        /// Checks for a Users row with the given ID by counting matches; true for a count of one or
        /// more, false for zero.
        /// </summary>
        public bool UserExists(string userID)
        {
            try
            {
                bool result = false;
                this.parms = new SqlParameter[]
				{DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID)};
                this.cmdText = "SELECT COUNT(UserID) FROM " + Config.DBConfig.Tbfix + "Users WHERE UserID=@UserID";
                // COUNT returns an int, so the direct cast of the scalar matches; example: an
                // existing ID gives 1, amount > 0, result true.
                int amount = (int)DBUtility.SqlHelper.ExecuteScalar(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms);
                if (amount > 0)
                {
                    result = true;
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.UserExists : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns one row per user with at least one role, with Role computed by the database
        /// function named from FNfix; the inner join means users without role links are left out,
        /// and the literal 'administrator' account is excluded.
        /// </summary>
        public DataTable GetUserDataList()
        {
            try
            {
                // The derived table has one row per user-role pair; GROUP BY UserID collapses them
                // so each user appears once with the function's role text.
                this.cmdText = "SELECT UserID,dbo." + Config.DBConfig.FNfix + "GetUserRoles(UserID) AS Role " + "FROM (SELECT u.UserID,role.RoleName,role.RoleID FROM " + Config.DBConfig.Tbfix + "Users u," + Config.DBConfig.Tbfix + "User_R_Role r," + Config.DBConfig.Tbfix + "Roles role WHERE u.UserID=r.UserID and r.RoleID=role.RoleID) AS t WHERE UserID<>'administrator' GROUP BY UserID";
                return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserDataList : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns one row per user-role pair joined to the employee and the employee's home shop;
        /// users whose EmployeeNo matches no employee or whose shop matches no shop entry are left
        /// out by the joins.
        /// </summary>
        public DataTable GetUserDataList(string sqlFilter)
        {
            try
            {
                this.cmdText = "SELECT * FROM (SELECT u.UserID,u.CreateTime,u.EmployeeNo,u.State,r.RoleID,r.RoleName,r.RoleDesc,e.Employee_Name,shop.Shop_Name FROM " + Config.DBConfig.Tbfix + "Users u," + Config.DBConfig.Tbfix + "User_R_Role ur," + Config.DBConfig.Tbfix + "Roles r,va_Employees e,va_Shop_Dict shop WHERE u.UserID=ur.UserID AND ur.RoleID=r.RoleID AND u.EmployeeNo=e.Employee_Code AND e.Shop_Code=shop.Shop_Code AND u.UserID<>'administrator') AS T";
                // sqlFilter is appended as written after WHERE on the derived table T, so it must
                // name T's columns such as RoleName, Employee_Name or Shop_Name; null or empty
                // returns every row.
                if(!string.IsNullOrEmpty(sqlFilter))
                {
                    this.cmdText += " WHERE " + sqlFilter;
                }
                return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserDataList : " + ex.Message);
            }
        }

        /// <summary>
        /// Paged form of the parameterless list; currPage counts from 1, so the start row is
        /// (currPage - 1) * pageSize.
        /// </summary>
        public DataTable GetUserDataList(int currPage, int pageSize)
        {
            try
            {
                this.cmdText = "SELECT UserID,dbo." + Config.DBConfig.FNfix + "GetUserRoles(UserID) AS Role " + "FROM (SELECT u.UserID,role.RoleName,role.RoleID FROM " + Config.DBConfig.Tbfix + "Users u," + Config.DBConfig.Tbfix + "User_R_Role r," + Config.DBConfig.Tbfix + "Roles role WHERE u.UserID=r.UserID and r.RoleID=role.RoleID) AS t WHERE UserID<>'administrator' GROUP BY UserID";
                // Example: currPage 3 and pageSize 20 give a start of 40 and ask SqlHelper for 20
                // rows from that position.
                return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, (currPage - 1) * pageSize, pageSize).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserDataList : " + ex.Message);
            }
        }

        /// <summary>
        /// Paged list of user-role rows with employee and shop names, optionally limited to
        /// employees whose home shop is shopCode.
        /// </summary>
        public DataTable GetUserDataList_2015(string shopCode, int currPage, int pageSize)
        {
            try
            {
                this.cmdText = "SELECT u.UserID,u.CreateTime,u.State,u.EmployeeNo,r.RoleID,r.RoleName,r.RoleDesc,e.Employee_Name,shop.Shop_Name FROM " + Config.DBConfig.Tbfix + "Users u," + Config.DBConfig.Tbfix + "User_R_Role ur," + Config.DBConfig.Tbfix + "Roles r,va_Employees e,va_Shop_Dict shop WHERE u.UserID=ur.UserID AND ur.RoleID=r.RoleID AND u.EmployeeNo=e.Employee_Code AND e.Shop_Code=shop.Shop_Code AND u.UserID<>'administrator'";
                if (!string.IsNullOrEmpty(shopCode))
                {
                    // The shop code is placed in quotes with each single quote doubled; example:
                    // A'B becomes 'A''B'.
                    this.cmdText += " AND e.Shop_Code='" + shopCode.Replace("'", "''") + "'";
                }
                // Same paging as the other paged list: start (currPage - 1) * pageSize, pageSize
                // rows.
                return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, (currPage - 1) * pageSize, pageSize).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserDataList_2015 : " + ex.Message);
            }
        }

        /// <summary>
        /// Counts users that have at least one role, excluding 'administrator', optionally only
        /// those whose EmployeeNo belongs to an employee of shopCode; each user counts once because
        /// the inner query groups by UserID.
        /// </summary>
        public int GetUserDataListCnt(string shopCode)
        {
            try
            {
                // @ShopCode is always added, with null turned into an empty string, even when the
                // shop clause is left out of the text and the parameter goes unused.
                this.parms = new SqlParameter[] { DBUtility.SqlHelper.MakeInParam("@ShopCode", SqlDbType.VarChar, 50, shopCode ?? string.Empty) };
                this.cmdText = "SELECT COUNT(*) FROM (" +
                    "    SELECT UserID,dbo." + Config.DBConfig.FNfix + "GetUserRoles(UserID) AS Role " + 
                    "FROM        (SELECT u.UserID,role.RoleName,role.RoleID FROM " + Config.DBConfig.Tbfix + "Users u," + Config.DBConfig.Tbfix + "User_R_Role r," + Config.DBConfig.Tbfix + "Roles role WHERE u.UserID=r.UserID and r.RoleID=role.RoleID" +
                    (string.IsNullOrEmpty(shopCode) ? "" : " AND u.EmployeeNo IN (SELECT Employee_Code FROM va_Employees WHERE Shop_Code=@ShopCode)") + ") AS t" +
                    "     WHERE UserID<>'administrator' GROUP BY UserID " +
                    ") AS T";
                // COUNT(*) is an int, which the direct cast needs.
                return (int)DBUtility.SqlHelper.ExecuteScalar(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserDataListCnt : " + ex.Message);
            }
        }

        /// <summary>
        /// Maps every UserInfo field to an input parameter with a fixed SQL type and size, in the
        /// column order of SQL_INSERT_ALL; ShopPriv is a one-character code such as the "1", "2" or
        /// "3" tested elsewhere.
        /// </summary>
        private SqlParameter[] GetParameters(Model.UserInfo userInfo)
        {
            SqlParameter[] prams = new SqlParameter[]
			{DBUtility.SqlHelper.MakeInParam("@Password", SqlDbType.VarChar, 50, userInfo.Password),DBUtility.SqlHelper.MakeInParam("@Nickname", SqlDbType.VarChar, 50, userInfo.Nickname),DBUtility.SqlHelper.MakeInParam("@Email", SqlDbType.VarChar, 50, userInfo.Email),DBUtility.SqlHelper.MakeInParam("@CreateTime", SqlDbType.DateTime, 8, userInfo.CreateTime),DBUtility.SqlHelper.MakeInParam("@Remark", SqlDbType.VarChar, 500, userInfo.Remark),DBUtility.SqlHelper.MakeInParam("@LastLoginTime", SqlDbType.DateTime, 8, userInfo.LastLoginTime),DBUtility.SqlHelper.MakeInParam("@LastLoginIP", SqlDbType.VarChar, 20, userInfo.LastLoginIP),DBUtility.SqlHelper.MakeInParam("@LoginCount", SqlDbType.Int, 4, userInfo.LoginCount),DBUtility.SqlHelper.MakeInParam("@State", SqlDbType.TinyInt, 1, userInfo.State),DBUtility.SqlHelper.MakeInParam("@EmployeeNo", SqlDbType.VarChar, 50, userInfo.EmployeeNo),DBUtility.SqlHelper.MakeInParam("@ShopPriv", SqlDbType.VarChar, 1, userInfo.ShopPriv),DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 20, userInfo.UserID)
			};
            return prams;
        }

        /// <summary>
        /// Returns one row per role linked to the user, with the role's name and description; the
        /// administrator checks in five lookups read RoleName from this table.
        /// </summary>
        public DataTable GetUserRoles(string userID)
        {
            try
            {
                this.parms = new SqlParameter[]
				{DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID)};
                // The role IDs come from the link table joined to Roles, so a link whose RoleID
                // has no Roles row does not appear.
                this.cmdText = "SELECT u.UserID,r.RoleID,r.RoleName,r.RoleDesc FROM " + Config.DBConfig.Tbfix + "User_R_Role u," + Config.DBConfig.Tbfix + "Roles r WHERE u.RoleID=r.RoleID AND UserID=@UserID";
                return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserRoles : " + ex.Message);
            }
        }

        /// <summary>
        /// Sets the stored password to newPassword as given, without a transaction; false means no
        /// row has that UserID.
        /// </summary>
        public bool ChangePassword(string userID, string newPassword)
        {
            try
            {
                this.parms = new SqlParameter[]
				{DBUtility.SqlHelper.MakeInParam("@NewPassword", SqlDbType.VarChar, 50, newPassword),DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID)
				};
                this.cmdText = "UPDATE " + Config.DBConfig.Tbfix + "Users SET Password=@NewPassword WHERE UserID = @UserID";
                // The connection-string overload runs the update on its own connection, so it
                // commits as soon as it succeeds.
                int line = DBUtility.SqlHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms);
                if (line == 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.ChangePassword : " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the State column inside a transaction; false and a rollback when no row has that
        /// UserID.
        /// </summary>
        public bool UpdateUserState(string userID, byte state)
        {
            SqlConnection cn = new SqlConnection(Config.DBConfig.ConnectionString);
            cn.Open();
            SqlTransaction tran = cn.BeginTransaction();
            try
            {
                bool result = true;
                this.parms = new SqlParameter[]
				{DBUtility.SqlHelper.MakeInParam("@State", SqlDbType.TinyInt, 1, state),DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID)
				};
                // State is written in brackets in the SQL text; the value is sent as a tinyint
                // parameter.
                this.cmdText = "UPDATE " + Config.DBConfig.Tbfix + "Users SET [State]=@State WHERE UserID = @UserID";
                int line = DBUtility.SqlHelper.ExecuteNonQuery(tran, CommandType.Text, this.cmdText, this.parms);
                if (line == 0)
                {
                    result = false;
                }
                if (result)
                {
                    tran.Commit();
                }
                else
                {
                    tran.Rollback();
                }
                return result;
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw new Exception("DAL.User.UpdateUserState : " + ex.Message);
            }
            finally
            {
                cn.Close();
            }
        }

        /// <summary>
        /// Returns the user's privileges whose StateFlag equals the given flag; administrators get
        /// every such privilege, others only those reached through their roles, with developer
        /// privileges (IsDevPriv '1') left out. The two branches return different columns: the
        /// administrator set takes ModuleID from the privilege and adds IsDevPriv, the other takes
        /// ModuleID from the role-privilege link and has no IsDevPriv.
        /// </summary>
        public DataTable GetUserAllPrivileges(string userID, byte privilegeStateFlag_Normal)
        {
            try
            {                
                string tableUsers = Config.DBConfig.Tbfix + "Users";
                string tableUserRRole = Config.DBConfig.Tbfix + "User_R_Role";
                string tableRoles = Config.DBConfig.Tbfix + "Roles";
                string tableRoleRPrivilege = Config.DBConfig.Tbfix + "Role_R_Privilege";
                string tablePrivileges = Config.DBConfig.Tbfix + "Privileges";
                List<string> roles = new List<string>();

                DataTable roleTable = this.GetUserRoles(userID);
                // Role names are lowercased before the check, so "Administrators" matches in any
                // letter case.
                foreach (DataRow roleRow in roleTable.Rows) roles.Add(roleRow["RoleName"].ToString().ToLower());
                if (roles.Contains("administrators".ToLower()))
                {                    
                    // ToString("d") on the byte writes its decimal digits straight into the SQL,
                    // e.g. a flag of 1 becomes StateFlag=1.
                    this.cmdText = "SELECT p.PrivilegeID,p.ParentID,p.PrivilegePath,p.PrivilegeName,p.PrivilegeDesc,p.PageURL,p.BtnID,p.PrivilegeType,p.ModuleID,p.Icon,p.GroupNum,p.IsDevPriv " +
                        "FROM " + tablePrivileges + " p " +
                        "WHERE p.StateFlag=" + privilegeStateFlag_Normal.ToString("d");
                    return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText).Tables[0];
                }

                this.parms = new SqlParameter[]
				{
					DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID)
				};
                // No DISTINCT is applied, so a privilege granted through two of the user's roles
                // appears in two rows.
                this.cmdText = "SELECT p.PrivilegeID,p.ParentID,p.PrivilegePath,p.PrivilegeName,p.PrivilegeDesc,p.PageURL,p.BtnID,p.PrivilegeType,p.Icon,rp.ModuleID,p.GroupNum " +
                    "FROM " + tableUsers + " u," + tableUserRRole + " ur," + tableRoles + " r," + tableRoleRPrivilege + " rp," + tablePrivileges + " p " + 
                    "WHERE u.UserID=ur.UserID AND ur.RoleID=r.RoleID AND r.RoleID=rp.RoleID AND rp.PrivilegeID=p.PrivilegeID AND u.UserID=@UserID AND p.StateFlag=" + privilegeStateFlag_Normal.ToString("d") + " AND IsDevPriv<>'1'";
                // The inner catch appends the SQL text and the outer catch prefixes the method
                // label, giving a message of the form "DAL.User.GetUserAllPrivileges :
                // <error>:<sql>".
                try
                {
                    return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms).Tables[0];
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message + ":" + this.cmdText);
                } 
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserAllPrivileges : " + ex.Message);
            }           
        }

        /// <summary>
        /// Same as GetUserAllPrivileges but limited to one module and ordered by SortIndex; the
        /// administrator branch filters on the privilege's own ModuleID, the role branch on the
        /// ModuleID stored in the role-privilege link.
        /// </summary>
        public DataTable GetUserAllPrivilegesOfModule(string userID, int moduleID, byte privilegeStateFlag_Normal)
        {
            try
            {                
                string tableUsers = Config.DBConfig.Tbfix + "Users";
                string tableUserRRole = Config.DBConfig.Tbfix + "User_R_Role";
                string tableRoles = Config.DBConfig.Tbfix + "Roles";
                string tableRoleRPrivilege = Config.DBConfig.Tbfix + "Role_R_Privilege";
                string tablePrivileges = Config.DBConfig.Tbfix + "Privileges";
                List<string> roles = new List<string>();

                DataTable roleTable = this.GetUserRoles(userID);
                foreach (DataRow roleRow in roleTable.Rows) roles.Add(roleRow["RoleName"].ToString().ToLower());
                if (roles.Contains("administrators".ToLower()))
                {
                    // moduleID is an int, so concatenating it writes plain digits into the SQL,
                    // e.g. 5 gives p.ModuleID=5.
                    this.cmdText = "SELECT p.PrivilegeID,p.ParentID,p.PrivilegePath,p.PrivilegeName,p.PrivilegeDesc,p.PageURL,p.BtnID,p.PrivilegeType,p.ModuleID,p.Icon,p.GroupNum,p.IsDevPriv " +
                        "FROM " + tablePrivileges + " p " +
                        "WHERE p.ModuleID=" + moduleID + " AND p.StateFlag=" + privilegeStateFlag_Normal.ToString("d") + " ORDER BY p.SOrtIndex ASC";
                    return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText).Tables[0];
                }

                this.parms = new SqlParameter[]
				{
					DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID),
                    DBUtility.SqlHelper.MakeInParam("@ModuleID", SqlDbType.Int, 4, moduleID)
				};
                // Here the module comes in as the @ModuleID parameter and is matched against
                // rp.ModuleID, so a privilege counts only where the role link assigns it to that
                // module.
                this.cmdText = "SELECT p.PrivilegeID,p.ParentID,p.PrivilegePath,p.PrivilegeName,p.PrivilegeDesc,p.PageURL,p.BtnID,p.PrivilegeType,p.Icon,p.GroupNum,rp.ModuleID " +
                    "FROM " + tableUsers + " u," + tableUserRRole + " ur," + tableRoles + " r," + tableRoleRPrivilege + " rp," + tablePrivileges + " p " +
                    "WHERE u.UserID=ur.UserID AND ur.RoleID=r.RoleID AND r.RoleID=rp.RoleID AND rp.PrivilegeID=p.PrivilegeID AND u.UserID=@UserID AND rp.ModuleID=@ModuleID AND p.StateFlag=" + privilegeStateFlag_Normal.ToString("d") + " AND IsDevPriv<>'1' order by p.SortIndex ASC";
                try
                {
                    return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms).Tables[0];
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message + ":" + this.cmdText);
                } 
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserAllPrivilegesOfModule : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the distinct page URLs the user's roles grant for the given privilege type and
        /// state; there is no administrator shortcut, so administrators also get only the pages
        /// linked to their roles.
        /// </summary>
        public DataTable GetUserPrivilegesOfPage(string userID, byte privilegeType_Page, byte privilegeStateFlag_Normal)
        {
            try
            {
                this.parms = new SqlParameter[]
				{
					DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID),
				};
                string tableUsers = Config.DBConfig.Tbfix + "Users";
                string tableUserRRole = Config.DBConfig.Tbfix + "User_R_Role";
                string tableRoles = Config.DBConfig.Tbfix + "Roles";
                string tableRoleRPrivilege = Config.DBConfig.Tbfix + "Role_R_Privilege";
                string tablePrivileges = Config.DBConfig.Tbfix + "Privileges";
                // The type and state bytes are written into the SQL as decimal digits; only
                // @UserID is a parameter.
                this.cmdText = "SELECT DISTINCT p.PageURL FROM " + tableUsers + " u," + tableUserRRole + " ur," + tableRoles + " r," + tableRoleRPrivilege + " rp," + tablePrivileges + " p " + 
                    "WHERE u.UserID=ur.UserID AND ur.RoleID=r.RoleID AND r.RoleID=rp.RoleID AND rp.PrivilegeID=p.PrivilegeID AND u.UserID=@UserID AND p.PrivilegeType=" + privilegeType_Page.ToString() + " AND p.StateFlag=" + privilegeStateFlag_Normal.ToString("d");
                return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserPrivilegesOfPage : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the page URL and button ID of each button-type privilege the user's roles grant
        /// on exactly the given page URL.
        /// </summary>
        public DataTable GetUserPrivilegesOfBtnByPage(string userID, string pageURL, byte privilegeType_Button, byte privilegeStateFlag_Normal)
        {
            try
            {
                this.parms = new SqlParameter[]
				{
					DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID),
					DBUtility.SqlHelper.MakeInParam("@PageURL", SqlDbType.VarChar, 300, pageURL)};
                string tableUsers = Config.DBConfig.Tbfix + "Users";
                string tableUserRRole = Config.DBConfig.Tbfix + "User_R_Role";
                string tableRoles = Config.DBConfig.Tbfix + "Roles";
                string tableRoleRPrivilege = Config.DBConfig.Tbfix + "Role_R_Privilege";
                string tablePrivileges = Config.DBConfig.Tbfix + "Privileges";
                this.cmdText = "SELECT p.PageURL,p.BtnID FROM " + tableUsers + " u," + tableUserRRole + " ur," + tableRoles + " r," + tableRoleRPrivilege + " rp," + tablePrivileges + " p " + 
                    "WHERE u.UserID=ur.UserID AND ur.RoleID=r.RoleID AND r.RoleID=rp.RoleID AND rp.PrivilegeID=p.PrivilegeID AND u.UserID=@UserID AND p.PageURL=@PageURL AND p.PrivilegeType=" + privilegeType_Button.ToString() + " AND p.StateFlag=" + privilegeStateFlag_Normal.ToString("d");
                return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserPrivilegesOfBtnByPage : " + ex.Message);
            }
        }
        
        /// <summary>
        /// Returns node-type privileges ordered by SortIndex; administrators get all that match the
        /// type and state, including developer privileges, others only those linked to their roles
        /// with IsDevPriv '1' left out.
        /// </summary>
        public DataTable GetUserPrivilegesOfNode(string userID, byte privilegeType_Node, byte privilegeStateFlag_Normal)
        {
            try
            {
                List<string> roles = new List<string>();

                DataTable roleTable = this.GetUserRoles(userID);
                foreach (DataRow roleRow in roleTable.Rows) roles.Add(roleRow["RoleName"].ToString().ToLower());
                if (roles.Contains("administrators".ToLower()))
                {
                    this.cmdText = "SELECT p.PrivilegeID,p.ParentID,p.PrivilegePath,p.PrivilegeName,p.PrivilegeDesc,p.PageURL,p.BtnID,p.PrivilegeType,p.DefaultPageURL,p.ModuleID,p.Target,p.Icon,p.GroupNum,p.IsDevPriv,p.SortIndex " +
                       "FROM " + Config.DBConfig.Tbfix + "Privileges p " +
                       "WHERE PrivilegeType=" + privilegeType_Node.ToString() + " AND p.StateFlag=" + privilegeStateFlag_Normal.ToString("d") + " ORDER BY p.SortIndex ASC";
                    // At this point parms still holds the @UserID array set by GetUserRoles; this
                    // statement does not reference it.
                    return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms).Tables[0];
                }

                this.parms = new SqlParameter[]
				{
					DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID)
				};
                string tableUsers = Config.DBConfig.Tbfix + "Users";
                string tableUserRRole = Config.DBConfig.Tbfix + "User_R_Role";
                string tableRoles = Config.DBConfig.Tbfix + "Roles";
                string tableRoleRPrivilege = Config.DBConfig.Tbfix + "Role_R_Privilege";
                string tablePrivileges = Config.DBConfig.Tbfix + "Privileges";
                // The role branch adds DefaultPageURL and Target like the administrator branch,
                // but takes ModuleID from the role-privilege link and omits IsDevPriv.
                this.cmdText = "SELECT p.PrivilegeID,p.ParentID,p.PrivilegePath,p.PrivilegeName,p.PrivilegeDesc,p.PageURL,p.BtnID,p.PrivilegeType,p.DefaultPageURL,p.Target,p.Icon,p.GroupNum,p.SortIndex,rp.ModuleID " +
                    "FROM " + tableUsers + " u," + tableUserRRole + " ur," + tableRoles + " r," + tableRoleRPrivilege + " rp," + tablePrivileges + " p " +
                    "WHERE u.UserID=ur.UserID AND ur.RoleID=r.RoleID AND r.RoleID=rp.RoleID AND rp.PrivilegeID=p.PrivilegeID AND u.UserID=@UserID AND PrivilegeType=" + privilegeType_Node.ToString() + " AND p.StateFlag=" + privilegeStateFlag_Normal.ToString("d") + " AND IsDevPriv<>'1' ORDER BY p.SortIndex ASC ";
                return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserPrivilegeTree : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the shops the user may log in to: every active shop (Status '1') for
        /// administrators, otherwise a set chosen by the user's ShopPriv code.
        /// </summary>
        public DataTable GetUserCanLoginShops(string userID)
        {
            try
            {
                List<string> roles = new List<string>();

                DataTable roleTable = this.GetUserRoles(userID);
                foreach (DataRow roleRow in roleTable.Rows) roles.Add(roleRow["RoleName"].ToString().ToLower());
                if (roles.Contains("administrators".ToLower()))
                {
                    this.cmdText = "SELECT Shop_Code,Shop_Name from va_Shop_Dict Where Status='1' ORDER BY Shop_Code ASC";                    
                    return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText).Tables[0];
                }

                // GetUserInfo overwrites cmdText and parms, which is why the @EmployeeNo parameter
                // is built after this call.
                Model.UserInfo user = this.GetUserInfo(userID);
                this.parms = new SqlParameter[]
                {
                    DBUtility.SqlHelper.MakeInParam("@EmployeeNo", SqlDbType.VarChar, 50, user.EmployeeNo ?? string.Empty)
                };
                // "1": only the employee's own home shop, with no Status filter applied.
                if(user.ShopPriv == "1")
                {
                    this.cmdText = "SELECT sd.Shop_code,sd.Shop_Name,e.Employee_Code FROM va_Employees e INNER JOIN va_Shop_Dict sd ON e.Shop_Code=sd.Shop_Code Where e.Employee_Code=@EmployeeNo";
                }
                else if (user.ShopPriv == "2")
                {
                    // "2": every active shop, the same list administrators receive.
                    this.cmdText = "SELECT Shop_Code,Shop_Name from va_Shop_Dict Where Status='1' ORDER BY Shop_Code ASC";
                }
                else if (user.ShopPriv == "3")
                {
                    // "3": the explicit shop rows unioned with the home shop, both limited to
                    // active shops; UNION removes duplicates. Example: home shop S1 and explicit
                    // rows S1 and S2 give S1 and S2 once each.
                    this.cmdText = @"SELECT * FROM (
SELECT sdict.Shop_Code,sdict.Shop_Name,es.Employee_Code FROM va_Employee_CanLogin_Shops es INNER JOIN va_Shop_Dict sdict on es.Shop_Code=sdict.Shop_Code Where sdict.Status='1'
UNION
SELECT sd.Shop_code,sd.Shop_Name,e.Employee_Code FROM va_Employees e INNER JOIN va_Shop_Dict sd ON e.Shop_Code=sd.Shop_Code  Where sd.Status='1'
) AS T WHERE Employee_Code=@EmployeeNo Order By Shop_Code ASC";
                }
                else
                {
                    // Any other ShopPriv value gives an empty table with no columns, so callers
                    // see zero rows.
                    return new DataTable();
                }
                try
                {
                    return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms).Tables[0];
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message + ":" + this.cmdText);
                } 
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserCanLoginShops : " + ex.Message);
            }           
        }

        /// <summary>
        /// 获取用户权限大类
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public DataTable GetUserModules(string userID)
        {
            // Has no try/catch, so database errors reach the caller unwrapped.
            List<string> roles = new List<string>();

            DataTable roleTable = this.GetUserRoles(userID);
            foreach (DataRow roleRow in roleTable.Rows) roles.Add(roleRow["RoleName"].ToString().ToLower());
            if (roles.Contains("administrators".ToLower()))
            {
                this.cmdText = "SELECT ModuleID,ModuleName,Icon FROM " + Config.DBConfig.Tbfix + "Modules ORDER BY SortIndex ASC";
                // Administrators get every module ordered by SortIndex; parms still holds the
                // array set by GetUserRoles, which this statement does not use.
                return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms).Tables[0];
            }

            this.parms = new SqlParameter[]
            {
                DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID)
            };
            string tableUsers = Config.DBConfig.Tbfix + "Users";
            string tableUserRRole = Config.DBConfig.Tbfix + "User_R_Role";
            string tableRoleRPrivilege = Config.DBConfig.Tbfix + "Role_R_Privilege";
            string tableModules = Config.DBConfig.Tbfix + "Modules";
            // A module counts when any of the user's role-privilege links names it; the GROUP BY
            // over all selected columns returns each module once even when many links point to it.
            this.cmdText = "SELECT m.ModuleID,m.ModuleName,m.SortIndex,m.Icon " +
                "FROM " + tableUsers + " u," + tableUserRRole + " ur," + tableRoleRPrivilege + " rp," + tableModules + " m " +
                "WHERE u.UserID=ur.UserID AND ur.RoleID=rp.RoleID AND rp.ModuleID=m.ModuleID AND u.UserID=@UserID GROUP BY m.ModuleID,m.ModuleName,m.SortIndex,m.Icon ORDER BY m.SortIndex ASC";
            return DBUtility.SqlHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms).Tables[0];
        }

        #region userCanLoginShop        
        /// <summary>
        /// 获取用户是否具有全部数据权限
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public bool HasGlobalDataPrivs(string userID)
        {
            // Becomes true only when the query returns a row, i.e. when at least one of the user's
            // roles has HasGlobalDataPrivs '1'; no such role, or no roles at all, leaves it false.
            bool hasGlobalDataPrivs = false;
            try
            {
                // A null userID is sent as an empty string, which the query then looks up like any
                // other user ID.
                this.parms = new SqlParameter[]
                {
                    DBUtility.SqlHelper.MakeInParam("@UserID", SqlDbType.VarChar, 50, userID ?? string.Empty)
                };
                this.cmdText = "SELECT HasGlobalDataPrivs from " + Config.DBConfig.Tbfix + "User_R_Role ur INNER JOIN " + Config.DBConfig.Tbfix + "Roles r ON ur.RoleID=r.RoleID WHERE ur.UserID=@UserID AND HasGlobalDataPrivs='1'";                
                SqlDataReader reader = DBUtility.SqlHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, this.cmdText, this.parms);
                if (reader.Read())
                {                    
                    hasGlobalDataPrivs = true;
                }
                // The reader is closed explicitly because it is not in a using block; only the
                // first row matters, since any row means the flag is set.
                reader.Close();
                return hasGlobalDataPrivs;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.User.GetUserPrivilegeTree : " + ex.Message);
            }
        }
        #endregion
    }
}

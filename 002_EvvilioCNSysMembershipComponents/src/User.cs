/*
 * User operations wrap DAL.User with two things: rules that guard the built-in administrator
 * account, and password hashing. AddUser, ChangePassword, ChangeSelfPassword and
 * CheckUserIDAndPassword hash passwords through FormsAuthentication MD5 before storing or
 * comparing them. Failures return false, and the methods that take a ref msg also fill in a
 * message. The privilege queries fix the privilege state to Used, and for node, page and button
 * lookups they also fix the object type, so callers pass only the user plus a module or page.
 */
using System;
using System.Data;
using System.Web.Security;
using Evvilio.CN.SysMembership.Components.DAL;
using Evvilio.CN.SysMembership.Components.Model;

namespace Evvilio.CN.SysMembership.Components
{
    public class User
    {
        /// <summary>
        /// UpdateUserState takes a raw byte rather than this enum, so a caller casts; for example,
        /// (byte)UserAccountState.Frzzed gives 2.
        /// </summary>
        public enum UserAccountState
        {
            Normal = 1,//正常
            Frzzed = 2,//冻结
            Closed = 3 //已关闭
        }

        public static bool AddUser(UserInfo userInfo, string[] roleIDArray, string[] shopCodeArray, ref string msg)
        {
            // The ID is lowered before the comparison, so Administrator and ADMINISTRATOR are both
            // refused.
            if (userInfo.UserID.ToLower() == "administrator")
            {
                msg = "登录名[administrator]为系统保留字，不允许使用！";
                return false;
            }

            if (UserExists(userInfo.UserID))
            {
                msg = "用户[" + userInfo.UserID + "]已经存在，请换一个用户名！";
                return false;
            }

            // Hashing happens only after both checks pass. It replaces the plain text in
            // userInfo.Password before the object reaches the data layer.
            userInfo.Password = FormsAuthentication.HashPasswordForStoringInConfigFile(userInfo.Password, "Md5");//forms验证，对密码进行md5加密
            DAL.User dal = new DAL.User();
            // Role IDs and shop codes are saved together with the user in one data-layer call.
            return dal.AddUser(userInfo, roleIDArray, shopCodeArray);
        }

        public static bool UpdateUser(UserInfo userInfo, string[] roleIDArray, string[] shopCodeArray, ref string msg)
        {
            // This is the same case-insensitive reserved-name guard as in AddUser. No existence
            // check is made, and the Password value is passed on as it stands.
            if (userInfo.UserID.ToLower() == "administrator")
            {
                msg = "登录名[administrator]为系统保留字，不允许使用！";
                return false;
            }

            DAL.User dal = new DAL.User();
            return dal.UpdateUser(userInfo, roleIDArray, shopCodeArray);
        }

        /// <summary>
        /// This overload has no reserved-name guard and no role or shop lists; it forwards userInfo
        /// as it stands.
        /// </summary>
        public static bool UpdateUser(UserInfo userInfo)
        {
            DAL.User dal = new DAL.User();
            return dal.UpdateUser(userInfo);
        }

        public static bool DeleteUser(string userID, ref string msg)
        {
            // This guard compares case-sensitively, so only the exact lowercase administrator is
            // refused here.
            if (userID.Equals("administrator"))
            {
                msg = "不允许删除系统内置超级管理员！";
                return false;
            }

            DAL.User dal = new DAL.User();
            if (!dal.DeleteUser(userID))
            {
                msg = "删除失败！";
                return false;
            }
            else
            {
                return true;
            }
        }

        public static UserInfo GetUserInfo(string userID)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserInfo(userID);
        }

        public static bool UserExists(string userID)
        {
            DAL.User dal = new DAL.User();
            return dal.UserExists(userID);
        }

        public static DataTable GetUserDataList()
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserDataList();
        }

        public static DataTable GetUserDataList(string sqlFilter)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserDataList(sqlFilter);
        }

        public static DataTable GetUserDataList(int currPage, int pageSize)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserDataList(currPage, pageSize);
        }

        public static DataTable GetUserDataList_2015(string shopCode, int currPage, int pageSize)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserDataList_2015(shopCode, currPage, pageSize);
        }

        public static int GetUserDataListCnt(string shopCode)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserDataListCnt(shopCode);
        }

        public static DataTable GetUserRoles(string userID)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserRoles(userID);
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="newPassword"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool ChangePassword(string userID, string newPassword, ref string msg)
        {
            // The ID is compared exactly. The old password is not checked, and the new one is
            // hashed before it is stored.
            if (userID == "administrator")
            {
                msg = "不允许修改系统内置超级管理员的密码！";
                return false;
            }

            newPassword = FormsAuthentication.HashPasswordForStoringInConfigFile(newPassword, "Md5");

            DAL.User dal = new DAL.User();
            if (!dal.ChangePassword(userID, newPassword))
            {
                msg = "修改密码失败！";
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool ChangeSelfPassword(string userID, string oldPassword, string newPassword, ref string msg)
        {
            DAL.User dal = new DAL.User();

            // The old password is hashed the same way as stored ones, so it can be compared with
            // the saved hash string directly.
            oldPassword = FormsAuthentication.HashPasswordForStoringInConfigFile(oldPassword, "Md5");

            UserInfo info = dal.GetUserInfo(userID);
            // A mismatch ends the call before the new password is hashed or written.
            if (info.Password != oldPassword)
            {
                msg = "原密码不正确！";
                return false;
            }

            newPassword = FormsAuthentication.HashPasswordForStoringInConfigFile(newPassword, "Md5");

            if (!dal.ChangePassword(userID, newPassword))
            {
                msg = "修改密码失败！";
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool UpdateUserState(string userID, Byte state)
        {
            DAL.User dal = new DAL.User();
            return dal.UpdateUserState(userID, state);
        }

        public static DataTable GetUserAllPrivileges(string userID)
        {
            DAL.User dal = new DAL.User();
            // This and the privilege queries below pass PrivilegeInfo.PrivilegeState.Used, cast to
            // byte, as the state value.
            return dal.GetUserAllPrivileges(userID, (byte)PrivilegeInfo.PrivilegeState.Used);
        }

        public static DataTable GetUserAllPrivilegesOfModule(string userID, int moduleID)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserAllPrivilegesOfModule(userID, moduleID, (byte)PrivilegeInfo.PrivilegeState.Used);
        }

        public static DataTable GetUserPrivilegesOfNode(string userID)
        {
            DAL.User dal = new DAL.User();
            // The node, page and button queries differ by the PrivObjectType passed:
            // SysModuleNode, SysFunctionPage or SysFunctionPageOperationButton. The button query
            // also narrows by pageURL.
            return dal.GetUserPrivilegesOfNode(userID, (byte)PrivObjectType.SysModuleNode, (byte)PrivilegeInfo.PrivilegeState.Used);
        }

        public static DataTable GetUserPrivilegesOfPage(string userID)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserPrivilegesOfPage(userID, (byte)PrivObjectType.SysFunctionPage, (byte)PrivilegeInfo.PrivilegeState.Used);
        }

        public static DataTable GetUserPrivilegesOfBtnByPage(string userID, string pageURL)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserPrivilegesOfBtnByPage(userID, pageURL, (byte)PrivObjectType.SysFunctionPageOperationButton, (byte)PrivilegeInfo.PrivilegeState.Used);
        }

        public static DataTable GetUserCanLoginShops(string userID)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserCanLoginShops(userID);
        }

        /// <summary>
        /// 获取用户角色对应的所有module
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static DataTable GetUserModules(string userID)
        {
            DAL.User dal = new DAL.User();
            return dal.GetUserModules(userID);
        }

        /// <summary>
        /// 检查用户名及密码
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static bool CheckUserIDAndPassword(string userID, string password)
        {
            // The user record is loaded before the empty-ID test. The hash of password is then
            // compared with the stored Password; md5 here and Md5 elsewhere select the same
            // algorithm, so the hex strings line up.
            UserInfo user = User.GetUserInfo(userID);
            if (string.IsNullOrEmpty(userID))
            {
                return false;
            }
            else if (FormsAuthentication.HashPasswordForStoringInConfigFile(password, "md5") == user.Password)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        ///  检查用户状态
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userState"></param>
        public static void GetUserState(string userID, out string userState)
        {
            UserInfo user = User.GetUserInfo(userID);
            // State is returned through the out parameter as the ToString text of the stored
            // value.
            userState = user.State.ToString();
        }

        public static bool HasGlobalDataPrivs(string userID)
        {
            DAL.User dal = new DAL.User();
            return dal.HasGlobalDataPrivs(userID);
        }
    }
}

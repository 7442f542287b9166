/*
 * Role rules sit in front of DAL.Role. Each method makes a new data-layer object and runs its
 * guard checks first: reserved names, name uniqueness, and users still linked to the role. A
 * refusal comes back as false with a message in the ref string. The list, page and count queries
 * share one WHERE fragment, so they all describe the same set of roles. Privilege lookups are
 * flattened from table rows into lists of PrivilegeID strings.
 */
using System;
using System.Data;
using Evvilio.CN.SysMembership.Components.DAL;
using System.Collections.Generic;

namespace Evvilio.CN.SysMembership.Components
{
    public class Role
    {
        /// <summary>
        /// These values are stored in the StateFlag column, and the list queries compare against
        /// Normal cast to int, which is 1.
        /// </summary>
        public enum StateFlag
        {
            Normal = 1,//正常
            Closed = 2 //已关闭
        }

        public static bool AddRole(string roleName, string roleDesc, int stateFlag, ref string msg)
        {
            // The reserved name is checked before any database access. The comparison is exact, so
            // the same text with added spaces is not caught here.
            if (roleName == "系统管理员")
            {
                msg = "角色名[系统管理员]为系统保留名称，请另换一个！";
                return false;
            }

            DAL.Role dal = new DAL.Role();
            // Each failure path sets msg before returning false; on success msg is left as the
            // caller passed it.
            if (dal.RoleNameExists(roleName))
            {
                msg = "角色名[" + roleName + "]已经存在，请另换一个！";
                return false;
            }
            else
            {
                if (!dal.AddRole(roleName, roleDesc, stateFlag))
                {
                    msg = "保存失败！";
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public static bool DeleteRole(int roleID, ref string msg)
        {
            DAL.Role dal = new DAL.Role();
            // Deletion is refused while any user row is still linked to the role. This is checked
            // before the role row itself is loaded.
            if (dal.GetUsersByRole(roleID).Rows.Count > 0)
            {
                msg = "由于有其它用户正在使用该角色，所以暂时不能删除！";
                return false;
            }

            DataRow currRoleRow = dal.GetRoleRow(roleID);
            // If the role row is missing, the built-in name checks are skipped and the delete call
            // alone decides the result.
            if (currRoleRow != null)
            {
                if (currRoleRow["RoleName"].ToString() == "administrators")
                {
                    msg = "不允许删除系统内置超级管理员！";
                    return false;
                }
                if (currRoleRow["RoleName"].ToString() == "系统管理员")
                {
                    msg = "该角色为系统内置角色，不允许删除！";
                    return false;
                }
            }

            if (!dal.DeleteRole(roleID))
            {
                msg = "未知异常！";
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool UpdateRole(int roleID, string roleName, string oldRoleName, string roleDesc, int stateFlag, ref string msg)
        {
            DAL.Role dal = new DAL.Role();
            // Uniqueness is checked only when the name changed, so saving a role under its own
            // name does not clash with itself. The comparison is case-sensitive.
            if (!roleName.Equals(oldRoleName))
            {
                if (dal.RoleNameExists(roleName))
                {
                    msg = "角色名[" + roleName + "]已经存在！";
                    return false;
                }
            }

            if (!dal.UpdateRole(roleID, roleName, roleDesc, stateFlag))
            {
                msg = "保存失败！";
                return false;
            }
            else
            {
                return true;
            }
        }

        public static DataTable GetRoleDataList()
        {
            DAL.Role dal = new DAL.Role();
            // The fragment must begin with WHERE because it is passed as it stands. With Normal =
            // 1 it reads WHERE StateFlag=1 AND RoleName<>'administrators'.
            return dal.GetRoleDataList("WHERE StateFlag=" + ((int)Role.StateFlag.Normal).ToString() + " AND RoleName<>'administrators' ");
        }

        public static DataTable GetRoleDataList(int currPage, int pageSize)
        {
            DAL.Role dal = new DAL.Role();
            // This uses the same filter as GetRoleDataListCnt, so a count from that method
            // describes the same rows this method pages through.
            return dal.GetRoleDataList(currPage, pageSize, "WHERE StateFlag=" + ((int)Role.StateFlag.Normal).ToString() + " AND RoleName<>'administrators' ");
        }

        public static int GetRoleDataListCnt()
        {
            DAL.Role dal = new DAL.Role();
            return dal.GetRoleDataListCnt("WHERE StateFlag=" + ((int)Role.StateFlag.Normal).ToString() + " AND RoleName<>'administrators' ");
        }

        public static DataRow GetRoleRow(int roleID)
        {
            DAL.Role dal = new DAL.Role();
            return dal.GetRoleRow(roleID);
        }

        /// <summary>
        /// 授权
        /// </summary>
        /// <param name="roleID"></param>
        /// <param name="moduleID"></param>
        /// <param name="privilegeIDs"></param>
        /// <returns></returns>
        public static bool GrantPrivileges(int roleID, int moduleID, List<string> privilegeIDs)
        {
            return (new DAL.Role()).GrantPrivileges(roleID, moduleID, privilegeIDs);
        }

        public static List<string> GetPrivilegeIDsOfRole(int roleID)
        {
            List<string> strList = new List<string>();
            DataTable dt = (new DAL.Role()).GetPrivilegeIDsOfRole(roleID);
            // The PrivilegeID of each row is copied as text, in row order. An empty table gives an
            // empty list, never null.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                strList.Add(dr["PrivilegeID"].ToString());
            }

            return strList;
        }

        public static List<string> GetPrivilegeIDsOfRole(int roleID, int moduleID)
        {
            List<string> strList = new List<string>();
            DataTable dt = (new DAL.Role()).GetPrivilegeIDsOfRole(roleID, moduleID);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                strList.Add(dr["PrivilegeID"].ToString());
            }

            return strList;
        }

        /// <summary>
        /// hasGlobalDataPrivs arrives as a string and goes to the data layer unchanged.
        /// </summary>
        public static bool UpdateDataPrivs(int roleID, string hasGlobalDataPrivs)
        {
            DAL.Role dal = new DAL.Role();
            return dal.UpdateDataPrivs(roleID, hasGlobalDataPrivs);
        }
    }
}

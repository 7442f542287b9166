/*
 * Fronts DAL.Privilege with static methods for the privilege tree: add, update, delete, list,
 * sort, move between modules and build a name path. Add and update report failure through a ref
 * message and cast the PrivilegeType enum to the int passed to the DAL. The other methods return
 * the DAL result directly.
 */
using System.Data;

namespace Evvilio.CN.SysMembership.Components
{
    public class Privilege
    {
        /// <summary>
        /// 权限类型（权限表 PrivilegeType 的值）
        /// </summary>
        public enum PrivilegeType
        {
            /// <summary>
            /// Several names share each value, so Menu, NodeAndBtn and 节点权限 compare equal and all
            /// cast to 1; the three values match those of PrivObjectType.
            /// </summary>
            Menu = 1, NodeAndBtn = 1, 节点权限 = 1,   //节点（菜单）
            Page = 2, 页面权限 = 2,                   //页面
            Operation = 3, Btn = 3, 按钮权限 = 3      //按钮
        }

        public enum StateFlag
        {
            /// <summary>
            /// As in PrivilegeType, Normal, Enable and 有效 are one value, 1; the add and update
            /// methods take the state as a plain int, not this enum.
            /// </summary>
            Normal = 1, Enable = 1, 有效 = 1,   //有效
            Stop = 2, 无效 = 2                  //停用
        }

        public static bool AddPrivilege(int moduleID, int parentID, string privilegeName, string privilegeDesc, string pageURL, string btnID,
            PrivilegeType privilegeType, string defaultPageURL, string target, int stateFlag, string icon, string groupNum, string isDevPriv, ref string msg)
        {
            if (!new DAL.Privilege().AddPrivilege(moduleID, parentID, privilegeName, privilegeDesc, pageURL, btnID, (int)privilegeType,
                defaultPageURL, target, stateFlag, icon, groupNum, isDevPriv))
            {
                msg = "保存失败！";
                return false;
            }
            return true;
        }

        public static bool UpdatePrivilege(int moduleID, int privilegeID, int parentID, string privilegeName, string privilegeDesc, string pageURL, string btnID,
            PrivilegeType privilegeType, string defaultPageURL, string target, int stateFlag, string icon, string groupNum, string isDevPriv, ref string msg)
        {
            // A privilege cannot be its own parent; this is checked before the database is
            // touched, so no update runs.
            if (parentID == privilegeID)
            {
                msg = "上级权限不能是其本身！";
                return false;
            }
            // Besides the chosen type, the DAL also receives (int)PrivilegeType.Page, which is 2.
            if (!new DAL.Privilege().UpdatePrivilege(moduleID, privilegeID, parentID, privilegeName, privilegeDesc, pageURL, btnID, (int)privilegeType,
                defaultPageURL, target, stateFlag, (int)PrivilegeType.Page, icon, groupNum, isDevPriv))
            {
                msg = "保存失败！";
                return false;
            }
            return true;
        }

        public static bool DeletePrivilege(int privilegeID)
        {
            return new DAL.Privilege().DeletePrivilege(privilegeID);
        }

        public static DataTable GetPrivilegeDataList(string sqlCondition)
        {
            return new DAL.Privilege().GetPrivilegeDataList(sqlCondition);
        }

        public static DataRow GetPrivilegeRow(int privilegeID)
        {
            return new DAL.Privilege().GetPrivilegeRow(privilegeID);
        }

        public static string GetPrivilegeNameOfPageByPageURL(string pageURL)
        {
            return new DAL.Privilege().GetPrivilegeNameOfPageByPageURL(pageURL, (int)PrivilegeType.Page);
        }

        /// <summary>
        /// 权限的完整路径：从顶级权限到该权限的名称，以 separator 分隔
        /// </summary>
        public static string GetPrivilegePath(int privilegeID, string separator)
        {
            DataTable nodes = new DAL.Privilege().GetPrivilegeAllParentNodes(privilegeID);
            // Names are joined in the order the DAL returns the rows. Rows 系统, 用户 and 编辑 with
            // separator " > " give "系统 > 用户 > 编辑". No rows give an empty string, and a NULL name
            // contributes an empty string.
            string[] names = new string[nodes.Rows.Count];
            for (int i = 0; i < nodes.Rows.Count; i++)
            {
                names[i] = nodes.Rows[i]["PrivilegeName"].ToString();
            }
            return string.Join(separator, names);
        }

        public static bool PrivilegeSort(int privilegeID, int parentID, string cmdName)
        {
            return new DAL.Privilege().PrivilegeSort(privilegeID, parentID, cmdName);
        }

        public static bool MovePrivilegeBetweenModules(int privilegeID, int targetModuleID, int targetParentID)
        {
            return new DAL.Privilege().MovePrivilegeBetweenModules(privilegeID, targetModuleID, targetParentID);
        }
    }
}

/*
 * Exposes module operations as static calls, each creating a fresh DAL.Module and passing its
 * result through; only DeleteModule adds a rule of its own.
 */
using System.Data;

namespace Evvilio.CN.SysMembership.Components
{
    public class Module
    {
        public static bool AddModule(string moduleName, string icon)
        {
            return new DAL.Module().AddModule(moduleName, icon);
        }

        public static bool DeleteModule(int moduleID, ref string msg)
        {
            DAL.Module dal = new DAL.Module();
            // A module still counted as in use is refused before any delete runs. msg is written
            // only on failure and is left as passed on success.
            if (dal.GetModuleUsedCnt(moduleID) > 0)
            {
                msg = "该模块下还有权限数据，暂时不能删除！";
                return false;
            }
            if (!dal.DeleteModule(moduleID))
            {
                msg = "删除失败！";
                return false;
            }
            return true;
        }

        public static bool UpdateModule(int moduleID, string moduleName, int sortIndex, string icon)
        {
            return new DAL.Module().UpdateModule(moduleID, moduleName, sortIndex, icon);
        }

        public static DataTable GetModuleDataList()
        {
            return new DAL.Module().GetModuleDataList();
        }

        public static DataTable GetModuleDataList(string sqlCondition)
        {
            return new DAL.Module().GetModuleDataList(sqlCondition);
        }

        public static string GetModuleNameByID(int moduleID)
        {
            return new DAL.Module().GetModuleNameByID(moduleID);
        }
    }
}

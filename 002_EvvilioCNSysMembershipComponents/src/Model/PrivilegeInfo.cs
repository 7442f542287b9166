namespace Evvilio.CN.SysMembership.Components.Model
{
    /// <summary>
    /// 权限实体的常量
    /// </summary>
    public class PrivilegeInfo
    {
        public enum PrivilegeState
        {
            Used = 1,   //有效
            Unused = 0  //无效
        }
    }

    /// <summary>
    /// 权限对象类型，与权限表 PrivilegeType 的值一致
    /// </summary>
    public enum PrivObjectType
    {
        SysModuleNode = 1,
        SysFunctionPage = 2,
        SysFunctionPageOperationButton = 3
    }
}

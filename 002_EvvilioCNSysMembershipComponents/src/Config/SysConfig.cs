using System.Web;

namespace Evvilio.CN.SysMembership.Components.Config
{
    /// <summary>
    /// 与本系统权限模块息息相关的配置常量
    /// ********这些配置不是数据库中保存信息的通用配置，而是添加本系统后有特殊功能的若干角色、用户、部门编号等常量
    /// </summary>
    public class SysConfig
    {
        #region 构造函数
        /// <summary>
        /// Only holds the nested constant groups; instances carry no state.
        /// </summary>
        public SysConfig()
        { }

        #endregion

        /// <summary>
        /// 角色等级等常量配置
        /// </summary>
        public class SysRole
        {
            /// <summary>
            /// 超级管理员（该角色内的成员自动拥有本系统所有功能的权限）
            /// </summary>
            public const string ADMINISTRATORS = "administrators";

            /// <summary>
            /// 系统管理的角色名
            /// </summary>
            public const string SYSTEM_MASTER = "系统管理员";

            /// <summary>
            /// 构造函数
            /// </summary>
            public SysRole()
            { }
        }

        /// <summary>
        /// 用户等常量配置
        /// </summary>
        public class SysUser
        {
            /// <summary>
            /// 系统管理员账号
            /// </summary>
            public const string ADMINISTRATOR = "administrator";

            /// <summary>
            /// 构造函数
            /// </summary>
            public SysUser()
            {
            }
        }
    }
}

/*
 * Carries one user's account fields between layers as a plain property bag with no logic.
 * [Serializable] lets it be stored through binary serialization, such as in out-of-process session
 * state.
 */
using System;

namespace Evvilio.CN.SysMembership.Components.Model
{
    /// <summary>
    /// 用户实体
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        public string UserID { get; set; }
        public string Password { get; set; }
        public string Nickname { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Both DateTime properties are non-nullable, so an unset time reads as DateTime.MinValue.
        /// </summary>
        public DateTime CreateTime { get; set; }
        public string Remark { get; set; }
        public DateTime LastLoginTime { get; set; }
        public string LastLoginIP { get; set; }
        public int LoginCount { get; set; }
        public byte State { get; set; }
        public string EmployeeNo { get; set; }
        public string ShopPriv { get; set; }
    }
}

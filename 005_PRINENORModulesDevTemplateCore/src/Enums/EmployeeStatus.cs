using PRINENOR;

namespace PRINENOR.Modules.DevTemplate.Core.Enums
{
    /// <summary>
    /// OffJob is 0, so an unassigned EmployeeStatus defaults to "left", not "on the job".
    /// </summary>
    public enum EmployeeStatus
    {
        /// <summary>
        /// 在职
        /// </summary>
        OnJob = 1,
        /// <summary>
        /// 离职
        /// </summary>
        OffJob = 0 
    }

}

/*
 * Maps employee status names to display text, either plain or wrapped in HTML font markup.
 */
using System;

namespace PRINENOR.Modules.DevTemplate.Core.Enums
{
	public class EnumConverter
    {
        /// <summary>
        /// 转换EmployeeStatus枚举值为字符串
        /// </summary>
        public static string Convert_EmployeeStatus_ToText(string value)
        {
            // Parsing ignores case, so "onjob" works. An unknown name throws ArgumentException and
            // null throws ArgumentNullException. A numeric string outside the defined values still
            // parses and falls to default, which returns the input unchanged.
            EmployeeStatus status = (EmployeeStatus)Enum.Parse(typeof(EmployeeStatus), value, true);

            switch (status)
            {
                case EmployeeStatus.OnJob: return "在职";
                case EmployeeStatus.OffJob: return "已离职";
                default: return value;
            }
        }

        /// <summary>
        /// Returns the font-wrapped markup whatever showColor holds. Parsing behaves as in the
        /// plain overload.
        /// </summary>
        public static string Convert_EmployeeStatus_ToText(string value, bool showColor)
        {
            EmployeeStatus status = (EmployeeStatus)Enum.Parse(typeof(EmployeeStatus), value, true);

            switch (status)
            {
                case EmployeeStatus.OnJob: return "<font color='green'>在职</font>";
                case EmployeeStatus.OffJob: return "<font color='dddddd'>已离职</font>";
                default: return value;
            }
        }
    }
}

/*
 * Groups two two-state enums, for sale state and release state, under one class.
 */
namespace PRINENOR.Modules.DevTemplate.Core.Enums
{
    public class Employee
	{
        public enum SaleState { Saling, Saled}
        public enum ReleaseState { UnReleased, Released }
    }
}

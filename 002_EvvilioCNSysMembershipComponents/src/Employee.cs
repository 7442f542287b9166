/*
 * Hands the caller's SQL filter and ordering text unchanged to a new DAL.Employee object and
 * returns the employee table that object produces.
 */
using System.Data;
using Evvilio.CN.SysMembership.Components.DAL;

namespace Evvilio.CN.SysMembership.Components
{
    public class Employee
    {
        public static DataTable GetEmployeeDataList(string sqlFilter, string orderBy)
        {
            DAL.Employee employee = new DAL.Employee();
            return employee.GetDataList(sqlFilter, orderBy);
        }
    }
}

/*
 * Tests the DevTemplate Employee business class directly, without pages. Three employees are added
 * under a unique name prefix, then counted and paged through with a LIKE filter on that prefix.
 * One of them is then read, changed, saved and read again to confirm the change was stored.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.DevTemplate.Core.Model;
using Xunit;
using Employee = PRINENOR.Modules.DevTemplate.Core.Business.Employee;

namespace Security.Tests
{
    public class EmployeeTests
    {
        /// <summary>
        /// Builds an employee with every field filled. Only the name varies between calls.
        /// </summary>
        static EmployeeInfo NewEmployee(string name)
        {
            return new EmployeeInfo
            {
                Name = name, Sex = "男", Age = 30, BirthDate = new DateTime(1996, 5, 1), Salary = 5000m,
                Country = "中国", Province = "广东", City = "深圳", Area = "南山", Address = "科技园",
                PostalCode = "518000", Mobile = "13800000000", Phone = "0755-1234567", Status = "1",
                Email = "e@example.com", Remark = "", Department = "1", ContactMan = "张三"
            };
        }

        [Fact]
        public void EmployeesAreAddedPagedThroughAndUpdated()
        {
            var employees = new Employee();
            string prefix = "t" + DateTime.Now.Ticks;
            var ids = new List<int>();
            for (int i = 1; i <= 3; i++)
            {
                // Add reports success, gives the new id and any errors through out parameters, and
                // must give a positive id.
                Assert.True(employees.Add(NewEmployee(prefix + "_" + i), out int id, out var errors));
                Assert.True(id > 0);
                ids.Add(id);
            }

            string filter = "Name LIKE '" + prefix + "%'";
            Assert.Equal(3, employees.GetDataListCnt(filter));
            // Page index 2 with page size 1 over the three rows in EmployeeID order returns
            // exactly the second one added, '_2'.
            var page2 = employees.GetDataList(2, 1, filter, "EmployeeID ASC");
            Assert.Single(page2.Rows);
            Assert.Equal(prefix + "_2", page2.Rows[0]["Name"]);

            EmployeeInfo second = employees.GetEntity(ids[1]);
            second.Salary = 6500m;
            second.City = "广州";
            // Update is given the unchanged name as its second argument, alongside the changed
            // salary and city.
            Assert.True(employees.Update(second, second.Name, out var updateErrors));
            EmployeeInfo read = employees.GetEntity(ids[1]);
            Assert.Equal(6500m, read.Salary);
            Assert.Equal("广州", read.City);
        }
    }
}

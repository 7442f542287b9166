/*
 * Runs the membership data layer's Role and Privilege classes inside the ASP.NET host that
 * MembershipHost builds. Each test body is a lambda given to Call with a unique name. The lambda
 * returns one '|'-joined string, which the test then splits and asserts on. Names carry
 * DateTime.Now ticks so that rows from earlier runs in the same database don't match the WHERE
 * filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Evvilio.CN.SysMembership.Components.DAL;
using Xunit;

namespace Security.Tests
{
    /// <summary>The membership DAL against the stand-in, from the shipped jdingmember.config.</summary>
    public class DataTests
    {
        /// <summary>
        /// Reads the column from the first row as an int. When the filter matched nothing, Rows[0]
        /// throws instead of yielding a default.
        /// </summary>
        static int Id(DataTable table, string column) { return Convert.ToInt32(table.Rows[0][column]); }

        [Fact]
        public void ARoleIsAddedThroughItsProcedureAndReadBack()
        {
            string name = "r" + DateTime.Now.Ticks;
            string read = MembershipHost.Instance.Call(n =>
            {
                var roles = new Role();
                // The role is added with a non-ASCII description so that the read-back also checks
                // the text survives the procedure and the query.
                roles.AddRole(n, "测试角色", 1);
                DataTable rows = roles.GetRoleDataList("WHERE RoleName='" + n + "'");
                // Packs the row count, the stored description and the existence check into one
                // string, e.g. '1|测试角色|True' when exactly one row came back.
                return rows.Rows.Count + "|" + rows.Rows[0]["RoleDesc"] + "|" + roles.RoleNameExists(n);
            }, name);
            Assert.Equal("1|测试角色|True", read);
        }

        [Fact]
        public void TheParentNodesProcedureGivesAChildsAncestorsAndAFailedGrantRollsBack()
        {
            string result = MembershipHost.Instance.Call(n =>
            {
                var privileges = new Privilege();
                privileges.AddPrivilege(1, 0, n, "", "/a.aspx", "", 1, "", "", 1, "", "0", "0");
                // The new privilege's id is found again by its unique name. The child below is
                // then added under that id.
                int parent = Id(privileges.GetPrivilegeDataList("WHERE PrivilegeName='" + n + "'"), "PrivilegeID");
                privileges.AddPrivilege(1, parent, n + "_c", "", "/b.aspx", "", 1, "", "", 1, "", "0", "0");
                int child = Id(privileges.GetPrivilegeDataList("WHERE PrivilegeName='" + n + "_c'"), "PrivilegeID");
                // These are the ancestor ids of the child, joined by commas. The test expects them
                // to equal 'parent,child', so the result includes the child itself and lists the
                // parent first.
                string ancestors = string.Join(",", privileges.GetPrivilegeAllParentNodes(child).Rows.Cast<DataRow>().Select(r => r["PrivilegeID"]));

                var roles = new Role();
                roles.AddRole(n, "", 1);
                int role = Id(roles.GetRoleDataList("WHERE RoleName='" + n + "'"), "RoleID");
                // The first grant gives the role only the parent. It passes the same 1 that the
                // read-back of the role's privileges uses below.
                bool first = roles.GrantPrivileges(role, 1, new List<string> { parent.ToString() });
                // The second grant fails on its bad id, so its delete of the first grant is rolled back.
                bool second = roles.GrantPrivileges(role, 1, new List<string> { child.ToString(), "x" });
                string granted = string.Join(",", roles.GetPrivilegeIDsOfRole(role, 1).Rows.Cast<DataRow>().Select(r => r["PrivilegeID"]));
                // With P the parent id and C the child id, a rolled-back second grant yields
                // 'P,C|P,C|True|False|P'.
                return string.Join("|", parent + "," + child, ancestors, first, second, granted);
            }, "p" + DateTime.Now.Ticks);
            string[] parts = result.Split('|');
            string parentID = parts[0].Split(',')[0];
            Assert.Equal(parts[0], parts[1]);
            // Skip(2) leaves first, second and granted. They say the second grant reported false
            // and the role still holds only the parent.
            Assert.Equal(new[] { "True", "False", parentID }, parts.Skip(2));
        }
    }
}

/*
 * Drives the dev-template employee pages over HTTP through Site, mostly signed in, and checks the
 * sign-in redirect, adding, editing, listing, searching, paging, status filtering and deleting
 * employees. Posts are name/value pairs, and several are built by Form, which sends every employee
 * field with fixed defaults. Names carry the low digits of DateTime.Now ticks so that rows from
 * earlier runs don't match. Two tests change rows directly through Site.Sql to reach states the
 * forms don't offer.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Security.Tests
{
    /// <summary>The dev-template employee pages, behind the membership sign-in.</summary>
    public class DevTemplatePageTests
    {
        /// <summary>
        /// These are the default employee fields in query-string form. Only sex and department
        /// carry values; every other field is sent empty.
        /// </summary>
        const string Fields = "ddlSex=男&txtAge=&txtBirthDate=&txtSalary=&txtAddress=&txtMobile=&txtPhone=&txtEmail=&ddlDepartments=行政部&txtContactMan=&txtRemark=";

        /// <summary>
        /// Flattens the name and the Fields pairs into alternating name and value strings, then
        /// appends the extra pairs. For example, Form("x") starts txtName, x, ddlSex, 男, txtAge,
        /// "". The split with a count of 2 keeps any '=' inside a value, and an empty value still
        /// yields an empty string.
        /// </summary>
        static string[] Form(string name, params string[] more)
        {
            var list = new System.Collections.Generic.List<string> { "txtName", name };
            foreach (string pair in Fields.Split('&')) list.AddRange(pair.Split(new[] { '=' }, 2));
            list.AddRange(more);
            return list.ToArray();
        }

        [Fact]
        public void ADevTemplatePageSendsAVisitorToTheMembershipSignIn()
        {
            var site = new Site();
            site.Get("/devtemplate/editlist.aspx");
            // An unsigned visit is answered with a redirect, not the page. ReturnUrl carries the
            // requested path URL-encoded.
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.StartsWith("/Login.aspx?ReturnUrl=%2fdevtemplate%2feditlist.aspx", site.Location);
        }

        [Fact]
        public void AnEmployeeIsAddedEditedListedAndDeleted()
        {
            var site = new Site().SignIn();
            string name = "员工" + DateTime.Now.Ticks % 100000000;
            // The add form is fetched before it is posted, as a browser would do.
            site.Get("/devtemplate/___/employee_edit_4.aspx");
            site.Post("/devtemplate/___/employee_edit_4.aspx", Form(name, "btnSubmit", "保存"));
            Assert.Contains("添加[" + name + "]成功！", site.Html);

            site.Get("/devtemplate/___smartdropdownlist_datasrc/get_employees.aspx?keywords=" + Uri.EscapeDataString(name));
            // The lookup answers with a count, '|', then table rows. The leading ^1\| requires
            // exactly one match, and the capture is the id cell just before the name cell.
            string id = Regex.Match(site.Html, @"^1\|.*?<td>(\d+)</td><td>" + name + "</td>").Groups[1].Value;
            Assert.NotEqual("", id);

            string edit = "/devtemplate/___/employee_edit_4.aspx?EmployeeID=" + id;
            site.Get(edit);
            // The edit page shows the stored name as the text box value.
            Assert.Contains("value=\"" + name + "\"", site.Html);
            site.Post(edit, Form(name + "改", "btnSubmit", "保存"));
            Assert.Contains("修改[" + name + "改]成功！", site.Html);

            site.Html = null;
            // This is an ASP.NET client callback to the page itself with parameter 1. Its reply
            // holds the list rows, which include the renamed employee.
            site.Post("/devtemplate/editlist.aspx", "__CALLBACKID", "__Page", "__CALLBACKPARAM", "1");
            Assert.Contains("<td>" + id + "</td><td>" + name + "改</td>", site.Html);

            site.Get("/devtemplate/normallisttable/employee_editlist2.aspx");
            // Deletes by posting back the lbnDelete link with the employee's check box set to the
            // id. The id no longer appearing as a value shows the row is gone.
            site.Post("/devtemplate/normallisttable/employee_editlist2.aspx", "__EVENTTARGET", "lbnDelete", "ckb_dataItem", id);
            Assert.DoesNotContain("value=\"" + id + "\"", site.Html);
        }

        [Fact]
        public void TheSecondPageOfASearchIsTheSearchsOwnOnEachReloadList()
        {
            var site = new Site().SignIn();
            string word = "搜" + DateTime.Now.Ticks % 100000000;
            // Eleven rows share the search word, enough for the two pages that the '2/2' footer
            // check below expects.
            for (int i = 0; i < 11; i++)
            {
                // The marker is set before each post so that every add is sent with only the Form
                // fields, not just the first one.
                site.Html = "__VIEWSTATE";
                site.Post("/devtemplate/___/dataact.aspx?act=add", Form(word + i));
            }
            foreach (string list in new[] { "employee_editlist.aspx", "employee_editlist2.aspx", "normallisttable/employee_editlist2.aspx", "superlisttable/employee_editlist2.aspx" })
            {
                // The same search and empty status are opened on each of the four reloading lists
                // in turn.
                site.Get("/devtemplate/" + list + "?keywords=" + Uri.EscapeDataString(word) + "&searchfield=1&searchtype=1&status=");
                // Follows the list's link labelled 2. Its href is HTML-encoded, with & written as
                // &amp;, so it is decoded before the request.
                site.Get(WebUtility.HtmlDecode(Regex.Match(site.Html, "<a href=\"([^\"]*)\">2</a>").Groups[1].Value));
                // The footer must count the 11 matching rows and show page 2 of 2. A link that
                // dropped the search would count the whole table.
                Assert.Contains("共 11 条 第 2/2 页", site.Html);
                // The word followed by a digit shows that page 2 holds rows of this search.
                Assert.Matches(word + @"\d", site.Html);
            }
        }

        [Fact]
        public void ALeftEmployeeIsListedUnderThatStatus()
        {
            var site = new Site().SignIn();
            string name = "离职" + DateTime.Now.Ticks % 100000000;
            site.Html = "__VIEWSTATE";
            site.Post("/devtemplate/___/dataact.aspx?act=add", Form(name));
            // Status '0' is written straight into the table, because the add endpoint's fields
            // have no status.
            Site.Sql("UPDATE va_Employees SET Status='0' WHERE Name='" + name + "'");
            foreach (string list in new[] { "employee_editlist.aspx", "employee_editlist2.aspx", "normallisttable/employee_editlist2.aspx", "superlisttable/employee_editlist2.aspx" })
                Assert.Contains(name, site.Get("/devtemplate/" + list + "?status=0"));
            // These lists fill themselves by a callback after the page loads.
            foreach (string list in new[] { "editlist.aspx", "employee_editlist_nofresh_2.aspx", "employee_editlist_nofresh_3.aspx", "employee_editlist_nofresh_4.aspx",
                "employee_editlist_nofresh_5.aspx", "employee_editlist_nofresh_6.aspx", "employee_editlist_nofresh_7.aspx",
                "superlisttable/employee_editlist_nofresh.aspx", "superlisttable/employee_editlist_nofresh2.aspx" })
            {
                site.Get("/devtemplate/" + list + "?status=0");
                // editlist.aspx takes a bare page number as its callback argument, while the
                // nofresh lists take 'PageTo|list|1'.
                site.Post("/devtemplate/" + list, "__CALLBACKID", "__Page", "__CALLBACKPARAM", list == "editlist.aspx" ? "1" : "PageTo|list|1");
                Assert.Contains(name, site.Html);
            }

            // Choosing the status in the list's drop-down searches with it.
            site.Get("/devtemplate/employee_editlist2.aspx");
            // Posts the status drop-down as the event target together with empty search fields.
            // The answer is a redirect whose Location is then fetched and must list the employee.
            site.Post("/devtemplate/employee_editlist2.aspx", "__EVENTTARGET", "ddlEmpmloyeeStatus", "ddlEmpmloyeeStatus", "0", "txtKeyWords", "", "ddlSearchField", "1", "ddlSearchType", "1");
            Assert.Contains(name, site.Get(site.Location));
        }

        /// <summary>
        /// These are the edit pages that must each show a stored employee's contact and department
        /// the same way.
        /// </summary>
        static readonly string[] EditPages = { "employee_edit_validator_js.aspx", "employee_edit_3.aspx", "employee_edit_4.aspx", "employee_edit_ajax1.aspx",
            "employee_edit_ajax2.aspx", "employee_edit_ajax3.aspx", "employee_edit_autofocus1.aspx", "employee_edit_validator_aspnet.aspx" };

        [Fact]
        public void EachEditPageShowsTheStoredContactAndDepartmentAndRefusesAnAgeThatIsNoNumber()
        {
            var site = new Site().SignIn();
            string name = "联系" + DateTime.Now.Ticks % 100000000;
            site.Get("/devtemplate/___/employee_edit_4.aspx");
            // The contact holds '&', so each edit page must write it HTML-encoded as A&amp;B in
            // the value attribute.
            site.Post("/devtemplate/___/employee_edit_4.aspx", Form(name, "txtContactMan", "A&B", "btnSubmit", "保存"));
            // A department that has left the list since the employee was saved.
            Site.Sql("UPDATE va_Employees SET Department='旧部门' WHERE Name='" + name + "'");
            site.Get("/devtemplate/___smartdropdownlist_datasrc/get_employees.aspx?keywords=" + Uri.EscapeDataString(name));
            // Unlike the earlier lookup, this takes the id from any row showing the name, with no
            // count prefix required.
            string id = Regex.Match(site.Html, @"<td>(\d+)</td><td>" + name + "</td>").Groups[1].Value;
            foreach (string page in EditPages)
            {
                site.Get("/devtemplate/___/" + page + "?EmployeeID=" + id);
                // Either attribute order is accepted, as the pages may render name before value or
                // after it.
                Assert.Matches("name=\"txtContactMan\"[^>]*value=\"A&amp;B\"|value=\"A&amp;B\"[^>]*name=\"txtContactMan\"", site.Html);
                // The stored department must still appear as a selected option even though it has
                // left the department list.
                Assert.Contains("<option selected=\"selected\" value=\"旧部门\">", site.Html);
            }

            // The age check is posted to five of the pages. ajax3 is also tried through its
            // callback below.
            foreach (string page in new[] { "employee_edit_validator_js.aspx", "employee_edit_3.aspx", "employee_edit_4.aspx", "employee_edit_validator_aspnet.aspx", "employee_edit_ajax3.aspx" })
            {
                site.Get("/devtemplate/___/" + page);
                // Age 'abc' is not a number, so the save must fail and answer 200 with the page's
                // failure text rather than an error status.
                site.Post("/devtemplate/___/" + page, Form(name + "龄", "txtAge", "abc", "btnSubmit", "保存"));
                Assert.Equal(HttpStatusCode.OK, site.Status);
                Assert.Contains("失败：", site.Html);
            }
            site.Get("/devtemplate/___/employee_edit_ajax3.aspx");
            site.Post("/devtemplate/___/employee_edit_ajax3.aspx", Form(name + "龄", "txtAge", "abc", "__CALLBACKID", "__Page", "__CALLBACKPARAM", "Add"));
            // The callback path answers a refusal with text that starts with '0|'.
            Assert.StartsWith("0|", site.Html);
        }

        [Fact]
        public void TheSeededEmployeesOpenForEditing()
        {
            var site = new Site().SignIn();
            // Employees 1 and 2 must already exist in the database for these edit pages to show
            // their names.
            Assert.Contains("value=\"管理员\"", site.Get("/devtemplate/___/employee_edit_4.aspx?EmployeeID=1"));
            Assert.Contains("value=\"张三\"", site.Get("/devtemplate/___/employee_edit_4.aspx?EmployeeID=2"));
        }

        [Fact]
        public void JsonTest2WritesTheListAndItsFirstName()
        {
            var site = new Site().SignIn();
            site.Get("/devtemplate/json/aspnet_json/json_test2.aspx");
            site.Post("/devtemplate/json/aspnet_json/json_test2.aspx", "Button4", "序列化列表");
            // The serialized list must be followed directly by the first item's UserName line.
            Assert.StartsWith("序列化后的字符串：[{\"UserName\":\"zhangsan\",\"UserSex\":\"male\"},{\"UserName\":\"lisi\",\"UserSex\":\"female\"}]UserName:zhangsan", site.Html);
        }

        [Fact]
        public void TheFormEndpointAddsAndRefusesAnEmptyName()
        {
            var site = new Site().SignIn();
            // A page state marker makes Post send only the given fields, as the edit pages' script does.
            site.Html = "__VIEWSTATE";
            // A successful add answers with the bare text 'ok'.
            Assert.Equal("ok", site.Post("/devtemplate/___/dataact.aspx?act=add", Form("员工" + DateTime.Now.Ticks % 100000000)));
            site.Html = "__VIEWSTATE";
            // An empty name is refused with a code, '|', and a message.
            Assert.Equal("01|姓名不能为空!", site.Post("/devtemplate/___/dataact.aspx?act=add", Form("")));
        }
    }
}

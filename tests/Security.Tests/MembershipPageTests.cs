/*
 * Drives the membership admin site through Site, signed in as the administrator, across roles,
 * users, modules, privileges and their trees, grants, common pages and the theme. Rows are created
 * with Unique names and then found again by regular expressions over the returned HTML. These pull
 * out ids, grid postback targets and check-box names. WebForms postbacks are imitated by posting
 * __EVENTTARGET with a control's name, and deletes by posting an empty form. Several tests sign in
 * as a newly created user to check what that account may and may not do.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Security.Tests
{
    /// <summary>The membership admin pages as an administrator uses them.</summary>
    public class MembershipPageTests
    {
        /// <summary>
        /// Appends the low eight decimal digits of the current ticks, e.g. prefix plus '12345678'.
        /// Two calls within the same tick give the same name.
        /// </summary>
        static string Unique(string prefix) { return prefix + DateTime.Now.Ticks % 100000000; }

        /// <summary>The id (query-string key) linked from the table row that shows the name.</summary>
        static string RowId(string html, string name, string key)
        {
            // Matches the escaped name's cell, then scans lazily within that row only, since the
            // lookahead forbids crossing </tr>, to the first key=digits. Singleline lets the scan
            // span line breaks. The result is "" when no row matches.
            return Regex.Match(html, Regex.Escape(name) + "</td>(?:(?!</tr>).)*?" + key + @"=(\d+)", RegexOptions.Singleline).Groups[1].Value;
        }

        static int AddModule(Site site, string name)
        {
            // The page is fetched before posting. The new id is read from the grid cell just
            // before the name cell, and int.Parse throws if the module isn't listed.
            site.Get("/ModuleEdit.aspx");
            site.Post("/ModuleEdit.aspx", "txtModuleName", name, "txtIcon", "", "btnSubmit", "添加");
            return int.Parse(Regex.Match(site.Html, @"<td>(\d+)</td><td>" + name + "</td>").Groups[1].Value);
        }

        static int AddPrivilege(Site site, int module, string parent, string name)
        {
            site.Get("/PrivilegeEdit.aspx?ModuleID=" + module);
            // The tests pass "0" as parent for a top-level node. All the other fields get fixed
            // values.
            site.Post("/PrivilegeEdit.aspx?ModuleID=" + module, "ddlPrivilegeList", parent, "txtPrivilegeName", name, "txtPrivilegeDesc", "",
                "txtDefaultPageURL", "", "ddlTarget", "", "txtIcon", "", "txtGroupNum", "1", "ddlState", "1", "ddlPrivType", "0", "rbnOprOption", "0", "btnSubmit", "提交");
            // Fails the calling test right away if the add message is missing, rather than leaving
            // the id lookup to fail.
            Assert.Contains("添加成功！", site.Html);
            // The id is read from the privilege list's row link, not from the add response.
            site.Get("/PrivilegeList.aspx?ModuleID=" + module);
            return int.Parse(RowId(site.Html, name, "PrivilegeID"));
        }

        /// <summary>Adds a page (type 2, given its URL) or button (type 3, given its id) privilege under parent on the page of the tree at root; gives its id as the tree's edit links know it.</summary>
        static int AddSubPrivilege(Site site, int module, int root, int parent, string type, string name, string urlOrButton)
        {
            // The form is opened on the tree page of root, while ddlPrivilegeList in the second
            // post names the real parent, which can differ from root.
            string edit = "/SubPrivilegeEdit.aspx?ModuleID=" + module + "&ParentID=" + root;
            site.Get(edit);
            // The first post switches the type by posting back its radio item. The second then
            // sends txtPageURL for type 2 or txtBtnID for type 3.
            site.Post(edit, "__EVENTTARGET", type == "2" ? "rbnPrivilegeType$0" : "rbnPrivilegeType$1", "rbnPrivilegeType", type);
            site.Post(edit, "__EVENTTARGET", "", "rbnPrivilegeType", type, "ddlPrivilegeList", parent.ToString(), "txtPrivilegeName", name, "txtPrivilegeDesc", "",
                type == "2" ? "txtPageURL" : "txtBtnID", urlOrButton, "ddlState", "1", "ddlPrivType", "0", "btnSubmit", "提交");
            // The tree page lists entries as id:parent. Matching '{' or ',' then digits, ':' and
            // the parent id yields the first child of that parent in the text.
            return int.Parse(Regex.Match(site.Get("/SubTree.aspx?ModuleID=" + module + "&ParentID=" + root), @"[{,](\d+):" + parent + ",").Groups[1].Value);
        }

        [Fact]
        public void ARoleIsAddedEditedGrantedPrivilegesAndDeleted()
        {
            var site = new Site().SignIn();
            string role = Unique("角色");
            site.Get("/RoleEdit.aspx");
            // An empty role name is posted first, and it must produce the validation message
            // instead of an add.
            site.Post("/RoleEdit.aspx", "txtRoleName", "", "txtRoleDesc", "x", "btnSubmit", "保存");
            Assert.Contains("表单数据未通过校验！", site.Html);
            site.Get("/RoleEdit.aspx");
            site.Post("/RoleEdit.aspx", "txtRoleName", role, "txtRoleDesc", "描述", "btnSubmit", "保存");
            Assert.Contains("添加成功!", site.Html);
            // The new role's id is read from the RoleID link in its list row.
            string id = RowId(site.Get("/RoleEditList.aspx"), role, "RoleID");
            Assert.NotEqual("", id);

            site.Get("/RoleEdit.aspx?RoleID=" + id);
            // Saving through the page opened with RoleID renames the existing role rather than
            // adding one.
            site.Post("/RoleEdit.aspx?RoleID=" + id, "txtRoleName", role + "改", "txtRoleDesc", "新描述", "btnSubmit", "保存");
            Assert.Contains("保存成功!", site.Html);
            Assert.Contains("<td>" + role + "改</td>", site.Get("/RoleEditList.aspx"));

            int module = AddModule(site, Unique("模块"));
            AddPrivilege(site, module, "0", Unique("节点"));
            site.Get("/GrantPrivileges.aspx?RoleID=" + id + "&ModuleID=" + module);
            // TreeView1_cs_0 is the check box of the module's first tree node, here the single
            // node just added.
            site.Post("/GrantPrivileges.aspx?RoleID=" + id + "&ModuleID=" + module, "TreeView1_cs_0", "on", "btnSubmit", "保存");
            Assert.Contains("已保存！", site.Html);
            // Reloading the grant page shows the grant was stored: the box comes back checked.
            Assert.Matches("<input name=\"TreeView1_cs_0\" type=\"checkbox\" checked=\"checked\" />", site.Get("/GrantPrivileges.aspx?RoleID=" + id + "&ModuleID=" + module));

            // A plain GET of the delete page must leave the role in place, as the next line
            // checks.
            site.Get("/RoleDel.aspx?RoleID=" + id);
            Assert.Contains(role, site.Get("/RoleEditList.aspx"));
            // Only the empty-form post deletes. It then redirects to the role list with an empty
            // Page parameter.
            Delete(site, "/RoleDel.aspx?RoleID=" + id);
            Assert.Equal("/RoleEditList.aspx?Page=", site.Location);
            Assert.DoesNotContain("删除失败", site.Html);
            Assert.DoesNotContain(role, site.Get("/RoleEditList.aspx"));
        }
    

        [Fact]
        public void AUserIsAddedFrozenOutOfSignInHasItsPasswordChangedChangesItsOwnAndIsDeleted()
        {
            var site = new Site().SignIn();
            string role = Unique("店员");
            site.Get("/RoleEdit.aspx");
            site.Post("/RoleEdit.aspx", "txtRoleName", role, "txtRoleDesc", "", "btnSubmit", "保存");
            site.Get("/UserEdit.aspx");
            // Gets the name and value of the new role's box in cklRoles, to tick it in the user
            // form.
            string roleBox = RoleBox(site.Html, role).Groups[1].Value, roleValue = RoleBox(site.Html, role).Groups[2].Value;
            // The shop list posts back to fill the employees, and picking an employee posts back to fill the account.
            site.Post("/UserEdit.aspx", "__EVENTTARGET", "ddlShops", "ddlShops", "001");
            // Picks shop 001 and employee 0001, which must already exist in the database.
            site.Post("/UserEdit.aspx", "__EVENTTARGET", "ddlEmployees", "ddlShops", "001", "ddlEmployees", "0001");
            // Employee code 0001 now appears as a field value, showing that the second postback
            // filled the account.
            Assert.Contains("value=\"0001\"", site.Html);
            string user = Unique("u");
            site.Post("/UserEdit.aspx", "__EVENTTARGET", "", "ddlShops", "001", "ddlEmployees", "0001", "txtUserID", user, "txtPassword", "pw1",
                roleBox, roleValue, "rblShopPriv", "1", "rbnUserState", "1", "btnSubmit", "保存");
            Assert.Contains("添加成功！", site.Html);
            Assert.Contains(user, site.Get("/UserEditList.aspx"));

            site.Get("/UserEdit.aspx?UserID=" + user);
            // Saves the user with rbnUserState 2. That is a state which the next sign-in refuses
            // with the frozen-or-closed message.
            site.Post("/UserEdit.aspx?UserID=" + user, "txtUserID", user, roleBox, roleValue, "rblShopPriv", "2", "rbnUserState", "2", "btnSubmit", "保存");
            Assert.Contains("保存成功！", site.Html);
            Assert.Contains("该用户已被冻结或关闭，不能登录！", new Site().SignIn(user, "pw1").Html);

            site.Get("/ChangePassword.aspx?UserID=" + user);
            site.Post("/ChangePassword.aspx?UserID=" + user, "txtUserID", user, "txtNewPassword", "pw2", "txtReNewPassword", "pw2", "btnSubmit", "保存");
            Assert.Contains("密码修改成功！", site.Html);
            site.Get("/UserEdit.aspx?UserID=" + user);
            // The state is set back to 1 so that the user can sign in for the self-service steps
            // below.
            site.Post("/UserEdit.aspx?UserID=" + user, "txtUserID", user, roleBox, roleValue, "rblShopPriv", "2", "rbnUserState", "1", "btnSubmit", "保存");

            var self = new Site().SignIn(user, "pw1");
            // The old password is refused, so the administrator's change took effect.
            Assert.Contains("用户名或密码错误！", self.Html);
            self.SignIn(user, "pw2");
            self.Get("/ChangeSelfPassword.aspx");
            self.Post("/ChangeSelfPassword.aspx", "txtUserID", user, "txtPassword", "pw2", "txtNewPassword", "pw3", "txtReNewPassword", "pw3", "btnSubmit", "保存");
            Assert.Contains("密码已修改！", self.Html);
            // Signing in with the password the user chose is answered by a redirect to the user
            // list.
            Assert.Equal("/UserEditList.aspx", new Site().SignIn(user, "pw3").Location);

            site.Get("/UserDel.aspx?UserID=" + user);
            // As with roles, a GET of the delete page must leave the user listed.
            Assert.Contains(user, site.Get("/UserEditList.aspx"));
            Delete(site, "/UserDel.aspx?UserID=" + user);
            Assert.Equal("/UserEditList.aspx?Page=", site.Location);
            Assert.DoesNotContain("删除失败", site.Html);
            Assert.DoesNotContain(user, site.Get("/UserEditList.aspx"));
        }

        [Fact]
        public void TheUserListShowsTheChosenShopsOperatorsFromItsFirstPage()
        {
            var site = new Site().SignIn();
            // The shop code is a slice of the ticks. 'empty' is a second shop that gets no
            // operators, and 'employee' is the code of the single employee inserted for the first
            // shop.
            string shop = (DateTime.Now.Ticks % 100000000).ToString(), empty = shop + "x", employee = "e" + shop, role = Unique("店");
            Site.Sql("INSERT INTO va_Shop_Dict (Shop_Code, Shop_Name, Status) VALUES ('" + shop + "', '店" + shop + "', '1'), ('" + empty + "', '空" + shop + "', '1')");
            Site.Sql("INSERT INTO va_Employees (Name, Status, Department, Employee_Code, Employee_Name, Shop_Code) VALUES ('员" + shop + "', '1', '行政部', '" + employee + "', '员" + shop + "', '" + shop + "')");
            site.Get("/RoleEdit.aspx");
            site.Post("/RoleEdit.aspx", "txtRoleName", role, "txtRoleDesc", "", "btnSubmit", "保存");
            var users = new System.Collections.Generic.List<string>();
            // Eleven operators of the new shop (two pages) and one of shop 001.
            for (int i = 0; i < 12; i++)
            {
                // The form is fetched afresh for each user, and the role box is looked up again
                // from it.
                Match box = RoleBox(site.Get("/UserEdit_WithEmployee.aspx"), role);
                users.Add(Unique("l") + i);
                site.Post("/UserEdit_WithEmployee.aspx", "txtUserID", users[i], "txtPassword", "pw", box.Groups[1].Value, box.Groups[2].Value,
                    "ddLstEmployee", i < 11 ? employee : "0001", "btnSubmit", "保存");
            }
            // The users are deleted in finally, so a failed assertion still removes the twelve
            // accounts.
            try
            {
                site.Get("/UserEditList.aspx");
                // The list moves to its last page before a shop is chosen. This way the page-1
                // check below shows that a shop change resets the page.
                site.Post("/UserEditList.aspx", "__EVENTTARGET", "lbnLast", "ddlShops", "");
                site.Post("/UserEditList.aspx", "__EVENTTARGET", "ddlShops", "ddlShops", empty);
                // The shop with no operators shows the empty-list text and no user edit links.
                Assert.Contains("没有操作员", site.Html);
                Assert.DoesNotContain("UserEdit.aspx?UserID=", site.Html);
                site.Post("/UserEditList.aspx", "__EVENTTARGET", "ddlShops", "ddlShops", shop);
                // The footer must report 11 records over 2 pages, with page 1 current.
                Assert.Contains("共 <b>11</b> 条记录，分 <b>2</b> 页显示，当前是第 <b>1</b> 页", site.Html);
                // Page 1 holds ten of the eleven users' edit links, and the user of shop 001 is
                // not among them.
                Assert.Equal(10, Regex.Matches(site.Html, @"UserEdit\.aspx\?UserID=").Count);
            }
            finally
            {
                foreach (string user in users) Delete(site, "/UserDel.aspx?UserID=" + user);
            }
        }

        /// <summary>The parent that the privilege edit page shows selected, as a browser posts it.</summary>
        static string SelectedParent(string html)
        {
            // Finds the first selected option after the ddlPrivilegeList name. The match is lazy,
            // so it stops at that list's own selection, and Singleline lets .*? cross lines.
            return Regex.Match(html, "name=\"ddlPrivilegeList\".*?<option selected=\"selected\" value=\"(\\d+)\"", RegexOptions.Singleline).Groups[1].Value;
        }

        /// <summary>Posts to a delete page as the lists' and trees' delete links do (a form with no fields).</summary>
        static void Delete(Site site, string path)
        {
            site.Html = "__VIEWSTATE";
            site.Post(path);
        }

        /// <summary>The role's check box on a user page: its name and value.</summary>
        static Match RoleBox(string html, string role)
        {
            // Group 1 is the box's form name, such as cklRoles$3, and group 2 its value. The match
            // needs the label to follow the input tag and start with the role.
            return Regex.Match(html, @"name=""(cklRoles\$\d+)""[^>]*value=""(\d+)""[^>]*/><label[^>]*>" + role);
        }

        [Fact]
        public void AUserTiedToAnEmployeeIsListedAndKeepsTheEmployeeWhenEdited()
        {
            var site = new Site().SignIn();
            string role = Unique("员"), user = Unique("e");
            site.Get("/RoleEdit.aspx");
            site.Post("/RoleEdit.aspx", "txtRoleName", role, "txtRoleDesc", "", "btnSubmit", "保存");
            Match box = RoleBox(site.Get("/UserEdit_WithEmployee.aspx"), role);
            // The user is tied to employee 0001 through ddLstEmployee on the add form.
            site.Post("/UserEdit_WithEmployee.aspx", "txtUserID", user, "txtPassword", "pw", box.Groups[1].Value, box.Groups[2].Value, "ddLstEmployee", "0001", "btnSubmit", "保存");
            Assert.Contains(user, site.Get("/UserEditList.aspx"));

            site.Get("/UserEdit_WithEmployee.aspx?UserID=" + user);
            // Reopening the user shows employee 0001 selected.
            Assert.Contains("<option selected=\"selected\" value=\"0001\">", site.Html);
            // Saves with the password box posted as the masked '******' and the same employee and
            // role.
            site.Post("/UserEdit_WithEmployee.aspx?UserID=" + user, "txtUserID", user, "txtPassword", "******", box.Groups[1].Value, box.Groups[2].Value, "ddLstEmployee", "0001", "btnSubmit", "保存");
            Assert.Contains("保存成功！", site.Html);
            Assert.Contains(user, site.Get("/UserEditList.aspx"));
            Delete(site, "/UserDel.aspx?UserID=" + user);
        }

        [Fact]
        public void PrivilegesAreAddedEditedSortedMovedGivenPagesAndDeleted()
        {
            var site = new Site().SignIn();
            int module = AddModule(site, Unique("模块"));
            // Clicks the module row's edit link by posting its postback target. The grid then
            // renders text boxes for that row.
            site.Post("/ModuleEdit.aspx", "__EVENTTARGET", RowTarget(site.Html, module.ToString()));
            // The row's name box has a grid-generated name with a row part. The sort index and
            // icon boxes share that prefix, as the Replace calls rely on.
            string nameBox = Regex.Match(site.Html, @"name=""(myDataGrid\$ctl\d+\$txtModuleName)""").Groups[1].Value;
            // The row's link target is read again from the edited row and posted with the new
            // values to save the row.
            site.Post("/ModuleEdit.aspx", "__EVENTTARGET", RowTarget(site.Html, module.ToString()), nameBox, "改名模块" + module,
                nameBox.Replace("txtModuleName", "txtSortIndex"), "9", nameBox.Replace("txtModuleName", "txtIcon"), "");
            Assert.Contains("<td>改名模块" + module + "</td>", site.Html);

            // 'second' swaps 甲 for 乙, so both names share the same tick suffix.
            string first = Unique("甲"), second = first.Replace("甲", "乙");
            int a = AddPrivilege(site, module, "0", first);
            int b = AddPrivilege(site, module, "0", second);
            // This builds the tree a > child > grandchild and a > 次, with b as a second top-level
            // node.
            int child = AddPrivilege(site, module, a.ToString(), first + "子");
            int grandchild = AddPrivilege(site, module, child.ToString(), first + "孙");
            AddPrivilege(site, module, a.ToString(), first + "次");
            string tree = site.Get("/Tree.aspx?ModuleID=" + module);
            // The tree must show a's child after a and before the next top-level node b.
            Assert.True(tree.IndexOf(first) < tree.IndexOf(first + "子") && tree.IndexOf(first + "子") < tree.IndexOf(second));
            string list = site.Get("/PrivilegeList.aspx?ModuleID=" + module);
            // The list is depth-first: the grandchild comes before a's second child.
            Assert.True(list.IndexOf(first + "孙") < list.IndexOf(first + "次"));

            // A child keeps its parent when the parent is stopped (state 2) and the child is saved.
            site.Get("/PrivilegeEdit.aspx?ModuleID=" + module + "&PrivilegeID=" + child);
            // The child is saved under a with state 2, which stops it.
            site.Post("/PrivilegeEdit.aspx?ModuleID=" + module + "&PrivilegeID=" + child, "ddlPrivilegeList", a.ToString(), "txtPrivilegeName", first + "子",
                "ddlState", "2", "ddlPrivType", "0", "ddlTarget", "", "btnSubmit", "保存");
            site.Get("/PrivilegeEdit.aspx?ModuleID=" + module + "&PrivilegeID=" + grandchild);
            // The grandchild is saved with the parent that its edit page shows selected. The check
            // below shows that this is still the stopped child.
            site.Post("/PrivilegeEdit.aspx?ModuleID=" + module + "&PrivilegeID=" + grandchild, "ddlPrivilegeList", SelectedParent(site.Html), "txtPrivilegeName", first + "孙",
                "ddlState", "1", "ddlPrivType", "0", "ddlTarget", "", "btnSubmit", "保存");
            Assert.Contains("保存成功！", site.Html);
            Assert.Equal(child.ToString(), SelectedParent(site.Get("/PrivilegeEdit.aspx?ModuleID=" + module + "&PrivilegeID=" + grandchild)));

            site.Get("/PrivilegeEdit.aspx?ModuleID=" + module + "&PrivilegeID=" + b);
            // Renames b and keeps it at the top level by posting parent 0.
            site.Post("/PrivilegeEdit.aspx?ModuleID=" + module + "&PrivilegeID=" + b, "ddlPrivilegeList", "0", "txtPrivilegeName", second + "改",
                "ddlState", "1", "ddlPrivType", "0", "ddlTarget", "", "btnSubmit", "保存");
            Assert.Contains("保存成功！", site.Html);

            site.Get("/SortContainer.aspx?ModuleID=" + module + "&PrivilegeID=" + b);
            // The sort page links to PrivilegeSortTrans for b, with the & HTML-encoded.
            Assert.Contains("PrivilegeSortTrans.aspx?ModuleID=" + module + "&amp;PrivilegeID=" + b, site.Html);
            site.Get("/PrivilegeSortTrans.aspx?ModuleID=" + module + "&PrivilegeID=" + b);
            // PrivilegeSortTrans answers with a redirect, and its Location is the page that does
            // the sorting.
            string sortPage = site.Location;
            site.Get(sortPage);
            // This is the up image button in grid row ctl03. An image button is clicked by posting
            // its .x and .y coordinates.
            string up = Regex.Match(site.Html, @"name=""(myGridView\$ctl03\$ibnUp)""").Groups[1].Value;
            site.Post(sortPage, up + ".x", "1", up + ".y", "1");
            // After moving up, the renamed b must appear before a on the sort page.
            Assert.True(site.Html.IndexOf(second + "改") < site.Html.IndexOf(first));

            int target = AddModule(site, Unique("目标"));
            site.Get("/Privilege1/PrivilegeMove.aspx?PrivilegeID=" + child);
            // Choosing the target module posts back first, so that its privilege list is loaded
            // before the move is submitted.
            site.Post("/Privilege1/PrivilegeMove.aspx?PrivilegeID=" + child, "__EVENTTARGET", "ddlModuleList", "ddlModuleList", target.ToString());
            // The child moves to the target module's top level, parent 0.
            site.Post("/Privilege1/PrivilegeMove.aspx?PrivilegeID=" + child, "ddlModuleList", target.ToString(), "ddlPrivilegeList", "0", "btnSubmit", "转移");
            Assert.Contains("转移成功！", site.Html);
            Assert.Contains(first + "子", site.Get("/PrivilegeList.aspx?ModuleID=" + target));

            AddSubPrivilege(site, module, a, a, "2", first + "页", "/RoleEditList.aspx");
            // site.Html holds the subtree page fetched last inside AddSubPrivilege, which must now
            // show the page privilege.
            Assert.Contains(first + "页", site.Html);

            // ReturnURL is escaped as a single query value. The delete redirects to it with a
            // leading slash added.
            Delete(site, "/DelPrivilege.aspx?PrivilegeID=" + a + "&ReturnURL=" + Uri.EscapeDataString("PrivilegeList.aspx?ModuleID=" + module));
            Assert.Equal("/PrivilegeList.aspx?ModuleID=" + module, site.Location);
            list = site.Get(site.Location);
            // Every name under a starts with first, so none of them may remain once a is deleted,
            // while the renamed b stays.
            Assert.DoesNotContain(first, list);
            Assert.Contains(second + "改", list);
        }

        [Fact]
        public void EditingAButtonPrivilegeKeepsItUnderItsPage()
        {
            var site = new Site().SignIn();
            // A new module holds one top-level node, added as the root of the sub-privilege tree.
            int module = AddModule(site, Unique("模块")), node = AddPrivilege(site, module, "0", Unique("节点"));
            // The page privilege goes under the node, and the button privilege goes under the
            // page. Both are added from the node's tree page.
            int page = AddSubPrivilege(site, module, node, node, "2", Unique("页"), "/RoleEdit.aspx");
            int button = AddSubPrivilege(site, module, node, page, "3", Unique("钮"), "btnSubmit");
            // The tree's edit(id) opens the edit page with the record's own parent.
            string edit = "/SubPrivilegeEdit.aspx?ModuleID=" + module + "&ParentID=" + page + "&PrivilegeID=" + button;
            // Before editing, the tree lists the button as ',button:page,'.
            Assert.Contains("," + button + ":" + page + ",", site.Get("/SubTree.aspx?ModuleID=" + module + "&ParentID=" + node));
            site.Get(edit);
            // The save button's value is posted with spaces around it, while the parent stays the
            // page.
            site.Post(edit, "rbnPrivilegeType", "3", "ddlPrivilegeList", page.ToString(), "txtPrivilegeName", "改名", "txtPrivilegeDesc", "", "txtBtnID", "btnSubmit",
                "ddlState", "1", "ddlPrivType", "0", "btnSubmit", " 保存 ");
            Assert.Contains("操作成功！", site.Html);
            // After the save the tree still lists the button under the page.
            Assert.Contains("," + button + ":" + page + ",", site.Get("/SubTree.aspx?ModuleID=" + module + "&ParentID=" + node));
        }

        [Fact]
        public void AGrantedButtonWorksForItsUserWhileThePageOthersAreRefused()
        {
            var site = new Site().SignIn();
            int module = AddModule(site, Unique("模块")), node = AddPrivilege(site, module, "0", Unique("节点"));
            // Creates the node's page for /RoleEdit.aspx, then that page's button btnSubmit, in
            // one chained call.
            AddSubPrivilege(site, module, node, AddSubPrivilege(site, module, node, node, "2", Unique("页"), "/RoleEdit.aspx"), "3", Unique("钮"), "btnSubmit");
            string role = Unique("按钮"), user = Unique("b");
            site.Get("/RoleEdit.aspx");
            site.Post("/RoleEdit.aspx", "txtRoleName", role, "txtRoleDesc", "", "btnSubmit", "保存");
            string grant = "/GrantPrivileges.aspx?RoleID=" + RowId(site.Get("/RoleEditList.aspx"), role, "RoleID") + "&ModuleID=" + module;
            site.Get(grant);
            // Checks the node, its page and the page's button. The tree's box names nest by
            // position, _0 for each first child.
            site.Post(grant, "TreeView1_cs_0", "on", "TreeView1_cs_0_0", "on", "TreeView1_cs_0_0_0", "on", "btnSubmit", "保存");
            Match box = RoleBox(site.Get("/UserEdit_WithEmployee.aspx"), role);
            site.Post("/UserEdit_WithEmployee.aspx", "txtUserID", user, "txtPassword", "pw", box.Groups[1].Value, box.Groups[2].Value, "ddLstEmployee", "0001", "btnSubmit", "保存");

            var clerk = new Site().SignIn(user, "pw");
            clerk.Get("/RoleEdit.aspx");
            // On RoleEdit, the ungranted btnCancel carries the no-permission text, while the
            // granted btnSubmit does not.
            Assert.Matches("name=\"btnCancel\"[^>]*您没有执行该操作的权限！", clerk.Html);
            Assert.DoesNotMatch("name=\"btnSubmit\"[^>]*您没有执行该操作的权限！", clerk.Html);
            // The granted button really posts for the new user and adds a role.
            clerk.Post("/RoleEdit.aspx", "txtRoleName", Unique("角色"), "txtRoleDesc", "", "btnSubmit", "保存");
            Assert.Contains("添加成功!", clerk.Html);
            Delete(site, "/UserDel.aspx?UserID=" + user);
        }

        /// <summary>The postback target of the edit/save link in the grid row of the given id.</summary>
        static string RowTarget(string html, string id)
        {
            // Finds the row whose cell holds the id and stays inside that row. It takes the first
            // __doPostBack argument, whose quotes the HTML writes as &#39;.
            return Regex.Match(html, "<td>" + id + @"</td>(?:(?!</tr>).)*?__doPostBack\(&#39;([^&]+)&#39;", RegexOptions.Singleline).Groups[1].Value;
        }

        [Fact]
        public void ACommonPageIsAddedEditedAndDeletedAndTheThemeIsSavedAndReset()
        {
            var site = new Site().SignIn();
            string page = "/" + Unique("p") + ".aspx";
            site.Get("/CommonPagesEdit.aspx");
            site.Post("/CommonPagesEdit.aspx", "txtPageURL", page, "btnSubmit", "添加");
            // The new common page's id is read from the cell just before its URL.
            string id = Regex.Match(site.Html, @"<td>(\d+)</td><td>" + page).Groups[1].Value;
            site.Post("/CommonPagesEdit.aspx", "__EVENTTARGET", RowTarget(site.Html, id));
            string box = Regex.Match(site.Html, @"name=""(myDataGrid\$ctl\d+\$txtPageURL)""").Groups[1].Value;
            // The same row's link target is posted again with the edited URL box to save it with
            // an added 'x'.
            site.Post("/CommonPagesEdit.aspx", "__EVENTTARGET", RowTarget(site.Html, id), box, page + "x");
            Assert.Contains("<td>" + id + "</td><td>" + page + "x</td>", site.Html);
            // Gets the name of the row's delete button, found by its value inside the same row.
            string delete = Regex.Match(site.Html, "<td>" + id + @"</td>(?:(?!</tr>).)*?name=""([^""]+)"" value=""删除""", RegexOptions.Singleline).Groups[1].Value;
            site.Post("/CommonPagesEdit.aspx", delete, "删除");
            Assert.DoesNotContain(page, site.Html);

            site.Get("/ThemeConfig.aspx");
            site.Post("/ThemeConfig.aspx", "txtMainTextColor", "#111111", "txtCommentTextColor", "#222222", "txtMainBorderColor", "#333333", "txtMainBgColor", "#444444", "btnSubmit", "保存");
            Assert.Contains("已保存！", site.Html);
            // The saved border colour comes back as the field's value.
            Assert.Contains("value=\"#333333\"", site.Get("/ThemeConfig.aspx"));
            site.Post("/ThemeConfig.aspx", "btnReset", "恢复默认");
            // After the reset the page shows #dddddd in place of the saved colours.
            Assert.Contains("value=\"#dddddd\"", site.Get("/ThemeConfig.aspx"));
        }
    }
}

/*
 * Adds or edits an operator account that is tied to one employee. A UserID in the query string
 * sets flag to 1 for edit mode; without one, flag stays 0 for add mode. The first load fills the
 * role, shop and shop-checkbox lists. In edit mode it also loads the account, preselects its
 * state, roles, shop access and employee, locks the identity fields and stores the UserInfo in
 * ViewState. On submit, add mode builds a new UserInfo from the form and edit mode reuses the
 * stored one; both then validate and call AddUser or UpdateUser with the chosen role IDs and shop
 * codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Model;
using Evvilio.CN.SysMembership.Components.Utils;

namespace Evvilio.CN.SysMembership.Web
{
    public partial class UserEdit : WebComponents.BasePage
    {
        /// <summary>
        /// The page object is rebuilt on every request, so on a postback this is null until
        /// btnSubmit_Click assigns it.
        /// </summary>
        public UserInfo userInfo;

        /// <summary>
        /// 0 means add and 1 means edit. It is recomputed from the query string on every request,
        /// so the submit handler and the heading text both follow the current request's mode.
        /// </summary>
        public int flag;

        private string userID;

        protected void Page_Load(object sender, EventArgs e)
        {
            userID = Request.QueryString["UserID"];
            if (!string.IsNullOrEmpty(userID))
            {
                flag = 1;
            }

            if (!Page.IsPostBack)
            {
                LoadRoles();
                LoadShops();
                // The multi-shop checkboxes stay disabled unless the shop access value is "3".
                // That value enables them below or in rblShopPriv_SelectedIndexChanged.
                ckblShops.Enabled = false;

                if (flag == 1)
                {
                    userInfo = Components.User.GetUserInfo(userID);
                    if (string.IsNullOrEmpty(userInfo.UserID) || userInfo.UserID == "administrator")
                    {
                        JsHelper.Alert_Back("该用户不存在或已经删除!");
                        Response.End();
                    }

                    txtUserID.Text = userInfo.UserID;
                    // The stored password is never shown; the box gets a fixed mask and is
                    // read-only. In edit mode the password that is saved is the one held in the
                    // ViewState copy.
                    txtPassword.Text = "******";

                    //状态
                    try
                    {
                        // Each preselection has its own empty catch. A value missing from its list
                        // therefore leaves that list unselected without stopping the rest of the
                        // load.
                        rbnUserState.ClearSelection();
                        rbnUserState.Items.FindByValue(userInfo.State.ToString())
                            .Selected = true;
                    }
                    catch
                    {

                    }

                    //角色
                    try
                    {
                        DataTable dt = Components.User.GetUserRoles(userID);
                        // Only roles that appear in cklRoles are checked; other role IDs returned
                        // for the user are skipped.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string roleID = dt.Rows[i]["RoleID"].ToString();
                            if (cklRoles.Items.FindByValue(roleID) != null)
                            {
                                cklRoles.Items.FindByValue(roleID)
                                    .Selected = true;
                            }
                        }
                    }
                    catch
                    {

                    }

                    //门店权限
                    try
                    {
                        rblShopPriv.ClearSelection();
                        rblShopPriv.Items.FindByValue(userInfo.ShopPriv)
                            .Selected = true;

                        // Only the value "3" uses the shop checkbox list. Any other value leaves
                        // the list disabled and saves no shop codes.
                        if (rblShopPriv.SelectedValue == "3")
                        {
                            ckblShops.Enabled = true;
                        }
                    }
                    catch
                    {

                    }

                    if (userInfo.ShopPriv == "3")
                    {
                        //如果选择了多门店权限，则查询用户可访问的门店
                        try
                        {
                            DataTable dt = Components.User.GetUserCanLoginShops(userID);
                            for (int i = 0; i < dt.Rows.Count; ++i)
                            {
                                string shopCode = dt.Rows[i]["Shop_Code"].ToString();
                                string shopName = dt.Rows[i]["Shop_Name"].ToString();
                                if (ckblShops.Items.FindByValue(shopCode) != null)
                                {
                                    ckblShops.Items.FindByValue(shopCode)
                                        .Selected = true;
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                    //绑定员工
                    DataTable employeeTable = Employee.GetEmployeeDataList("Employee_Code='" + SqlEscape(userInfo.EmployeeNo) + "'", "Employee_Code ASC");
                    // The employee is looked up by the account's EmployeeNo, with quotes doubled
                    // by SqlEscape. If no row comes back, a notice is written to the response and
                    // saving is disabled.
                    if (employeeTable != null && employeeTable.Rows.Count > 0)
                    {
                        string shopsCode = employeeTable.Rows[0]["Shop_Code"].ToString();
                        ddlShops.ClearSelection();
                        // A shop or employee left out of the lists (shop '000', employee '0000') is
                        // not selected; the update keeps the employee number from ViewState.
                        ListItem shopItem = ddlShops.Items.FindByValue(shopsCode);
                        if (shopItem != null) shopItem.Selected = true;

                        // LoadEmployees reads ddlShops.SelectedValue, so the shop has to be
                        // selected first for the list to hold that shop's employees.
                        LoadEmployees();
                        ddlEmployees.ClearSelection();
                        ListItem employeeItem = ddlEmployees.Items.FindByValue(userInfo.EmployeeNo);
                        if (employeeItem != null) employeeItem.Selected = true;
                    }
                    else
                    {
                        Response.Write("该操作员绑定的员工信息无效或已丢失！");
                        btnSubmit.Enabled = false;
                    }

                    // In edit mode the shop and employee lists are locked, so this page cannot
                    // change which employee an existing account belongs to.
                    ddlShops.Enabled = false;
                    ddlEmployees.Enabled = false;

                    // Keeps the loaded record, including the password and employee number that the
                    // form does not resend, for the submit postback. ViewState requires UserInfo
                    // to be serializable.
                    ViewState["UserInfo"] = userInfo;

                    txtUserID.ReadOnly = true;
                    txtPassword.ReadOnly = true;


                }
            }

            if (flag == 0)
            {
                CurrLocation1.InnerText += "/添加操作员";
                lblOperation.Text = "添加操作员";
            }
            else
            {
                CurrLocation1.InnerText += "/编辑操作员";
                lblOperation.Text = "编辑操作员";
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal; for
        /// example a'b becomes a''b. Null is returned as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 加载门店
        /// </summary>
        private void LoadShops()
        {
            // The first item has an empty value, which means no shop is chosen. Shop code '000' is
            // left out of both lists.
            ddlShops.Items.Add(new ListItem("==门店==", ""));

            DataTable dt = Shop.GetShopDataList("Shop_Code<>'000'", "Shop_Code ASC");
            foreach (DataRow db in dt.Rows)
            {
                string shopsCode = db["Shop_Code"].ToString();
                string shopsName = db["Shop_Name"].ToString();

                ddlShops.Items.Add(new ListItem(shopsName, shopsCode));
                // Each shop is added to both the drop-down and the checkbox list, so the two lists
                // hold the same codes.
                ckblShops.Items.Add(new ListItem(shopsName, shopsCode));
            }
        }

        /// <summary>
        /// 根据门店代号加载员工
        /// </summary>
        private void LoadEmployees()
        {
            // The list is cleared first because this runs on every shop change. Employee code
            // '0000' is excluded, and each item shows "code/name" with the code as its value.
            ddlEmployees.Items.Clear();
            ddlEmployees.Items.Add(new ListItem("==员工==", ""));

            string shopsCode = ddlShops.SelectedValue;

            DataTable dt = Employee.GetEmployeeDataList("Shop_Code='" + SqlEscape(shopsCode) + "' AND Employee_Code<>'0000'", "Employee_Code ASC");
            foreach (DataRow db in dt.Rows)
            {
                string employeeNo = db["Employee_Code"].ToString();
                string employeeName = db["Employee_Name"].ToString();

                ddlEmployees.Items.Add(new ListItem(employeeNo + "/" + employeeName, employeeNo));
            }
        }

        /// <summary>
        /// 加载角色
        /// </summary>
        private void LoadRoles()
        {
            DataTable dt = Role.GetRoleDataList();
            cklRoles.DataSource = dt;
            cklRoles.DataTextField = "RoleName";
            cklRoles.DataValueField = "RoleID";
            cklRoles.DataBind();
        }

        public void ddlShops_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            LoadEmployees();
        }

        protected void ddlEmployees_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing an employee copies the employee code into the login ID box.
            txtUserID.Text = ddlEmployees.SelectedValue;
        }

        public void btnSubmit_Click(object sender, EventArgs e)
        {
            // In add mode the password and employee come from the form. In edit mode they come
            // from the ViewState copy, because those fields are locked.
            if (flag == 0)
            {
                userInfo = new UserInfo();
                userInfo.Password = txtPassword.Text.Trim();
                userInfo.EmployeeNo = ddlEmployees.SelectedValue;
            }
            else
            {
                userInfo = (UserInfo)ViewState["UserInfo"];
            }

            userInfo.UserID = txtUserID.Text.Trim();

            userInfo.State = byte.Parse(rbnUserState.SelectedValue);
            userInfo.ShopPriv = rblShopPriv.SelectedValue;
            if (string.IsNullOrEmpty(userInfo.ShopPriv))
            {
                JsHelper.Alert(Page, "请明确该用户可登录的门店！");
                return;
            }

            List<string> roleIDs = new List<string>();
            foreach (ListItem item in cklRoles.Items)
            {
                if (item.Selected)
                {
                    roleIDs.Add(item.Value);
                }
            }

            List<string> shopCodes = new List<string>();
            // Shop codes are gathered only when the access value is "3"; for any other value an
            // empty array is passed on.
            if (userInfo.ShopPriv == "3")
            {
                foreach (ListItem item in this.ckblShops.Items)
                {
                    if (item.Selected)
                    {
                        shopCodes.Add(item.Value);
                    }
                }
            }

            // Exactly one role must be checked. Zero roles, or two or more, stop the save with an
            // alert.
            if (roleIDs.Count == 0)
            {
                JsHelper.Alert(Page, "必须为该用户指定至少一个角色！");
                return;
            }
            if (roleIDs.Count > 1)
            {
                JsHelper.Alert(Page, "只能为该用户指定1个角色！");
                return;
            }
            if (string.IsNullOrEmpty(userInfo.UserID))
            {
                JsHelper.Alert(Page, "登录账号不能为空！");
                return;
            }

            // In add mode this checks the typed password; in edit mode it checks the password
            // stored in the ViewState copy.
            if (string.IsNullOrEmpty(userInfo.Password))
            {
                JsHelper.Alert(Page, "登录密码不能为空！");
                return;
            }

            if (string.IsNullOrEmpty(userInfo.EmployeeNo))
            {
                JsHelper.Alert(Page, "必须选择一个员工！");
                return;
            }

            try
            {
                if (flag == 0)
                {
                    userInfo.Nickname = string.Empty;
                    userInfo.Email = string.Empty;
                    userInfo.CreateTime = DateTime.Now;
                    userInfo.Remark = string.Empty;
                    userInfo.LastLoginTime = DateTime.Parse("1900-1-1");
                    userInfo.LastLoginIP = string.Empty;
                    userInfo.LoginCount = 0;

                    // Before adding, any existing account with the same EmployeeNo stops the save.
                    // This page therefore never creates a second login for the same employee.
                    DataTable dt = Components.User.GetUserDataList("EmployeeNo='" + SqlEscape(userInfo.EmployeeNo) + "'");
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        JsHelper.Alert(Page, "已经为该员工创建过登录账号，不能重复创建！");
                        return;
                    }

                    string msg = null;
                    if (Components.User.AddUser(userInfo, roleIDs.ToArray(),shopCodes.ToArray(), ref msg))
                    {
                        // After a successful add, the form is reset for the next entry: employee
                        // and roles are cleared, state goes back to "1", and the ID and password
                        // are emptied. The shop lists keep their state.
                        ddlEmployees.ClearSelection();
                        cklRoles.ClearSelection();

                        rbnUserState.SelectedValue = "1";
                        txtUserID.Text = string.Empty;
                        txtPassword.Text = string.Empty;


                        JsHelper.Alert(Page, "添加成功！");
                    }
                    else
                    {
                        JsHelper.Alert(Page, "保存失败！" + msg);

                    }
                }
                else
                {
                    string msg = null;
                    if (Components.User.UpdateUser(userInfo, roleIDs.ToArray(), shopCodes.ToArray(), ref msg))
                    {
                        JsHelper.Alert(Page, "保存成功！");
                    }
                    else
                    {
                        JsHelper.Alert(Page, "保存失败！" + msg);

                    }
                }
            }
            catch (Exception)
            {
                // Any exception from the data calls ends in a generic failure alert, without the
                // exception's text.
                JsHelper.Alert(Page, "保存失败！");
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("UserEditList.aspx");
        }

        protected void rblShopPriv_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only enables or disables the checkbox list; any shops already checked stay checked.
            if (rblShopPriv.SelectedValue == "3")
            {
                ckblShops.Enabled = true;
            }
            else
            {
                ckblShops.Enabled = false;
            }
        }
    }
}

/*
 * Adds or edits an operator account tied to an employee and to one or more roles. A UserID in the
 * query string switches the page to edit mode; because page fields start fresh on every request,
 * Page_Load recomputes flag from the query string each time before any click handler reads it. The
 * first load fills the role and employee lists, and in edit mode it copies the stored user into
 * the form and keeps the loaded UserInfo in ViewState. On submit, btnSubmit_Click starts from that
 * ViewState copy or from a new UserInfo, applies the form values, requires at least one role, and
 * calls AddUser or UpdateUser.
 */
using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Model;
using Evvilio.CN.SysMembership.Components.Utils;
using Evvilio.CN.SysMembership.WebComponents;
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;

namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    ///		UserEdit 的摘要说明。
    /// </summary>
    public class UserEdit_WithEmployee : BasePage
    {
        public Evvilio.CN.SysMembership.Components.Model.UserInfo userInfo;
        /// <summary>
        /// 0 means add and 1 means edit; set from the query string in Page_Load.
        /// </summary>
        public int flag = 0;
        private string userID;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.WebControls.Literal Literal1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Evvilio.CN.SysMembership.Components.Controls.CurrLocation CurrLocation1;
        protected System.Web.UI.WebControls.Label lblOperation;
        protected System.Web.UI.WebControls.TextBox txtUserID;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvUserID;
        protected System.Web.UI.WebControls.TextBox txtPassword;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.CheckBoxList cklRoles;
        protected System.Web.UI.WebControls.DropDownList ddLstEmployee;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.Label lblResult;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, System.EventArgs e)
        {

            userID = Request.QueryString["UserID"];
            if (!string.IsNullOrEmpty(userID))
            {
                flag = 1;
            }
            if (!Page.IsPostBack)
            {
                // The lists must be filled before the edit branch, which selects items in them by
                // value.
                LoadRoles();
                LoadEmployees();
                if (flag == 1)//编辑
                {
                    userInfo = Evvilio.CN.SysMembership.Components.User.GetUserInfo(userID);
                    // A missing user and the "administrator" account get the same alert, and
                    // Response.End stops the page so the form is never filled.
                    if (string.IsNullOrEmpty(userInfo.UserID) || userInfo.UserID == "administrator")
                    {
                        JsHelper.Alert_Back("该用户不存在或已经删除!");
                        Response.End();
                    }
                    txtUserID.Text = userInfo.UserID;
                    // The user's own employee is selected, so that saving keeps it.
                    ListItem employee = ddLstEmployee.Items.FindByValue(userInfo.EmployeeNo);
                    if (employee != null)
                        employee.Selected = true;
                    // A placeholder only: the text box is read-only in edit mode, and the update
                    // path never reads it, so the password in the ViewState copy is what is saved.
                    txtPassword.Text = "******";
                    try
                    {
                        // Only roles that are in the check box list get checked. Any error while
                        // loading the user's roles is ignored and leaves the boxes unchecked.
                        DataTable dt = Evvilio.CN.SysMembership.Components.User.GetUserRoles(userID);
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string roleID = dt.Rows[i]["RoleID"].ToString();
                            if (cklRoles.Items.FindByValue(roleID) != null)
                            {
                                cklRoles.Items.FindByValue(roleID).Selected = true;
                            }
                        }
                    }
                    catch { }
                    // Stored so the postback can update the same object; ViewState needs UserInfo
                    // to be serializable.
                    ViewState["UserInfo"] = userInfo;
                    txtUserID.ReadOnly = true;
                    txtPassword.ReadOnly = true;
                }
            }

            if (flag == 0) //添加
            {
                // The breadcrumb and heading are set on every request, by mode.
                CurrLocation1.InnerText += "/添加操作员";
                lblOperation.Text = "添加操作员";
            }
            else
            {
                CurrLocation1.InnerText += "/编辑操作员";
                lblOperation.Text = "编辑操作员";
            }
        }

        private void LoadRoles()
        {
            DataTable dt = Role.GetRoleDataList();
            cklRoles.DataSource = dt;
            cklRoles.DataTextField = "RoleName";
            cklRoles.DataValueField = "RoleID";
            cklRoles.DataBind();
        }

        /// <summary>
        /// 加载可登录的员工
        /// </summary>
        private void LoadEmployees()
        {
            // Employee code '0000' is left out of the selectable employees, as on UserEdit.aspx.
            DataTable dt = Employee.GetEmployeeDataList("Employee_Code<>'0000'", "Employee_Code ASC");
            foreach (DataRow db in dt.Rows)
            {
                string employeeNo = db["Employee_Code"].ToString();
                // Each item shows "code/name" and uses the code as its value, so an employee with
                // code 0012 appears as "0012/" followed by the name, with value "0012".
                ddLstEmployee.Items.Add(new ListItem(employeeNo + "/" + db["Employee_Name"], employeeNo));
            }
        }

        public void btnSubmit_Click(object sender, EventArgs e)
        {

            if (flag == 0)
            {
                userInfo = new Evvilio.CN.SysMembership.Components.Model.UserInfo();
            }
            else
            {
                // In edit mode, fields the form does not show, such as password, email and login
                // counts, keep the values loaded on the first request.
                userInfo = (Evvilio.CN.SysMembership.Components.Model.UserInfo)ViewState["UserInfo"];
            }
            
            // In edit mode this re-reads the read-only box, which still holds the loaded UserID.
            userInfo.UserID = txtUserID.Text.Trim();
            userInfo.EmployeeNo = ddLstEmployee.SelectedValue;
            


            System.Collections.Generic.List<string> roles = new System.Collections.Generic.List<string>();

            foreach (ListItem item in cklRoles.Items)
            {
                if (item.Selected)
                {
                    roles.Add(item.Value);
                }
            }
            // Saving stops here with an alert if no role is checked.
            if (roles.Count == 0)
            {
                JsHelper.Alert_Back("必须为该用户指定至少一个角色！");
                return;
            }

            {
                {
                    try
                    {
                        if (flag == 0)// add
                        {
                            userInfo.Password = txtPassword.Text.Trim();
                            userInfo.Nickname = string.Empty;
                            userInfo.Email = string.Empty;
                            // Defaults for a new account: no logins yet, a placeholder last-login
                            // date of 1900-1-1, and State 1.
                            userInfo.CreateTime = System.DateTime.Now;
                            userInfo.Remark = string.Empty;
                            userInfo.LastLoginTime = DateTime.Parse("1900-1-1");
                            userInfo.LastLoginIP = string.Empty;
                            userInfo.LoginCount = 0;
                            userInfo.State = 1;
                            string errorMsg = null;
                            // The third argument is passed as null. Any message that AddUser puts
                            // in errorMsg is added to the failure alert.
                            if (Evvilio.CN.SysMembership.Components.User.AddUser(userInfo, roles.ToArray(), (string[])null, ref errorMsg))
                            {
                                JsHelper.Alert(this, "保存成功！");
                            }
                            else
                            {
                                JsHelper.Alert_Back("保存失败！"+errorMsg);
                            }
                        }
                        else //update
                        {
                            string errorMsg = null;
                            if (Evvilio.CN.SysMembership.Components.User.UpdateUser(userInfo, roles.ToArray(), (string[])null, ref errorMsg))
                            {
                                JsHelper.Alert(this, "保存成功！");
                            }
                            else
                            {
                                JsHelper.Alert_Back("保存失败！"+errorMsg);
                            }
                        }

                    }
                    catch (Exception)
                    {
                        // An exception gives the same failure alert without its message.
                        JsHelper.Alert_Back("保存失败！");
                    }
                }
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Leaves without saving and returns to UserEditList.aspx.
            this.Response.Redirect("UserEditList.aspx");
        }
    }
}

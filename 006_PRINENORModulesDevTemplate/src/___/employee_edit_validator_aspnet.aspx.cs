/*
 * Edits an employee through ordinary ASP.NET postbacks. On the first request, Page_Load sets the
 * mode from EmployeeID, fills the department list and, in edit mode, fills the controls and keeps
 * the loaded entity in ViewState. On postback, btnSubmit_Click rebuilds the entity from the server
 * controls: a new one in add mode, the ViewState copy in edit mode. It then saves through
 * Employee.Add or Update. Every outcome is shown in the trEditResult row through ShowMsg, with
 * text from GetSudMsg or GetErrorMsg chosen by the mode flag.
 */
namespace PRINENOR.Modules.DevTemplate.表单页
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Threading;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using PRINENOR.FX.WebBase;
    using PRINENOR.Modules.DevTemplate.Core.Business;
    using PRINENOR.Modules.DevTemplate.Core.Model;
    using PRINENOR.Utils;
    using PRINENOR.Controls;

    public class employee_edit_validator_aspnet : PRINENOR.FX.WebBase.BasePage_Admin_Edit
    {
        /// <summary>
        /// Recomputed in every Page_Load from the query string. Page_Load runs before postback
        /// events, so btnSubmit_Click sees it already set and uses it to choose between add and
        /// update.
        /// </summary>
        public int flag;
        private int employeeID;
        public EmployeeInfo employeeInfo = new EmployeeInfo();
        protected HtmlForm Form1;
        protected HtmlTableRow trEditResult;
        protected Literal litEditResult;
        protected PRINENOR.Controls.TextBox txtName;
        protected DropDownList ddlSex;
        protected PRINENOR.Controls.TextBox txtAge;
        protected PRINENOR.Controls.TextBox txtBirthDate;
        protected PRINENOR.Controls.TextBox txtSalary;
        protected PRINENOR.Controls.TextBox txtAddress;
        protected PRINENOR.Controls.TextBox txtMobile;
        protected PRINENOR.Controls.TextBox txtPhone;
        protected PRINENOR.Controls.TextBox txtEmail;
        protected DropDownList ddlDepartments;
        protected System.Web.UI.WebControls.TextBox txtContactMan;
        protected HiddenField txtContactMan_hiddenValue;
        protected System.Web.UI.WebControls.TextBox TextBox1;
        protected HiddenField TextBox1_hiddenValue;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected Button btnSubmit;
        protected Label lblResult;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        /// <summary>
        /// Business object behind every load and save here: GetEntity, Add and Update.
        /// </summary>
        private Employee employee = new Employee();

        /// <summary>
        /// Builds the entity from the server controls and saves it, reporting each result in the
        /// result row rather than in a raw response. In edit mode it starts from the ViewState
        /// copy, so properties that have no control keep their stored values.
        /// </summary>
        public void btnSubmit_Click(object sender, EventArgs e)
        {
            string oldName = null;
            if (this.flag == 0)
            {
                this.employeeInfo = new EmployeeInfo();
            }
            else
            {
                this.employeeInfo = (EmployeeInfo)this.ViewState["EmployeeInfo"];
                // The name before editing, passed to Update alongside the edited entity.
                oldName = this.employeeInfo.Name;
            }
            this.employeeInfo.Name = StringHelper.HtmlEncode(this.txtName.Text.Trim());
            this.employeeInfo.Sex = this.ddlSex.SelectedValue;
            // Only the numeric and date fields are parsed here. A FormatException, e.g. from age
            // "4x", shows an error and returns before anything is saved.
            try
            {
                this.employeeInfo.Age = (this.txtAge.Text.Trim() == "") ? 0 : int.Parse(this.txtAge.Text.Trim());
                this.employeeInfo.BirthDate = (this.txtBirthDate.Text.Trim() == "") ? DateHelper.NULL_DATE : DateTime.Parse(this.txtBirthDate.Text.Trim());
                this.employeeInfo.Salary = (this.txtSalary.Text.Trim() == "") ? decimal.Zero : decimal.Parse(this.txtSalary.Text.Trim());
            }
            catch (FormatException ex)
            {
                this.ShowMsg(this.GetErrorMsg(this.flag, ex.Message));
                return;
            }
            // No control on this page holds the region values, so they are read from the raw post.
            // Each stores the part after the first pipe, e.g. "a|b" gives "b".
            string province = this.Request.Form["province1"];
            string city = this.Request.Form["city1"];
            string zone = this.Request.Form["zone1"];
            if (!string.IsNullOrEmpty(province))
            {
                this.employeeInfo.Province = province.Split('|')[1];
            }
            if (!string.IsNullOrEmpty(city))
            {
                this.employeeInfo.City = city.Split('|')[1];
            }
            if (!string.IsNullOrEmpty(zone))
            {
                this.employeeInfo.Area = zone.Split('|')[0];
                this.employeeInfo.Area = zone.Split('|')[1];
            }
            this.employeeInfo.Address = StringHelper.HtmlEncode(this.txtAddress.Text.Trim());
            this.employeeInfo.Mobile = this.txtMobile.Text.Trim();
            this.employeeInfo.Phone = this.txtPhone.Text.Trim();
            this.employeeInfo.Email = this.txtEmail.Text.Trim();
            // SelectedValue is the department name, since Page_Load binds the list with the name
            // as its value.
            this.employeeInfo.Department = this.ddlDepartments.SelectedValue;
            this.employeeInfo.ContactMan = StringHelper.HtmlEncode(this.txtContactMan.Text.Trim());
            // Remark is encoded without trimming, unlike the other text fields.
            this.employeeInfo.Remark = StringHelper.HtmlEncode(this.txtRemark.Text);
            try
            {
                List<string> propNameList = null;
                string errorMsg = null;
                if (this.flag == 0)
                {
                    int identity;
                    // New records are saved with Status "1".
                    this.employeeInfo.Status = "1";
                    if (this.employee.Add(this.employeeInfo, out identity, out propNameList))
                    {
                        this.ShowMsg(this.GetSudMsg(this.flag, this.employeeInfo.Name));
                        // After a successful add the form is emptied for the next entry; after an
                        // update the entered values stay.
                        this.ClearControlContent();
                        return;
                    }
                    // Only the first reason from propNameList is shown; a null or empty list
                    // passes null to GetErrorMsg.
                    if ((propNameList != null) && (propNameList.Count > 0))
                    {
                        errorMsg = propNameList[0];
                    }
                    this.ShowMsg(this.GetErrorMsg(this.flag, errorMsg));
                }
                else
                {
                    if (this.employee.Update(this.employeeInfo, oldName, out propNameList))
                    {
                        this.ShowMsg(this.GetSudMsg(this.flag, this.employeeInfo.Name));
                        return;
                    }
                    if ((propNameList != null) && (propNameList.Count > 0))
                    {
                        errorMsg = propNameList[0];
                    }
                    this.ShowMsg(this.GetErrorMsg(this.flag, errorMsg));
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception exception)
            {
                // A ThreadAbortException, raised when a response is ended, is swallowed above so
                // it is not shown as a save error. Any other exception has its message shown with
                // the mode's error text.
                this.ShowMsg(this.GetErrorMsg(this.flag, exception.Message));
            }
        }

        /// <summary>
        /// Empties every text input and clears the sex choice; the department selection is kept.
        /// </summary>
        private void ClearControlContent()
        {
            this.txtName.Text = "";
            this.ddlSex.SelectedIndex = -1;
            this.txtAge.Text = "";
            this.txtBirthDate.Text = "";
            this.txtSalary.Text = "";
            this.txtAddress.Text = "";
            this.txtMobile.Text = "";
            this.txtPhone.Text = "";
            this.txtEmail.Text = "";
            this.txtContactMan.Text = "";
            this.txtRemark.Text = "";
        }

        /// <summary>
        /// Sets the mode on every request, but fills controls only on the first one so that posted
        /// values survive postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.employeeID = this.context.GetIntFromQueryString("EmployeeID");
            if ((this.employeeID != -1) && (this.employeeID > 0))
            {
                this.flag = 1;
            }
            if (!this.Page.IsPostBack)
            {
                // Departments are bound in DepartmentID order, with the name as both text and
                // value.
                DataTable dataList = new Department().GetDataList("", "DepartmentID ASC");
                this.ddlDepartments.DataSource = dataList;
                this.ddlDepartments.DataTextField = "DepartmentName";
                this.ddlDepartments.DataValueField = "DepartmentName";
                this.ddlDepartments.DataBind();
                if (this.flag == 1)
                {
                    this.employeeInfo = this.employee.GetEntity(this.employeeID);
                    // EmployeeID 0 marks a record that was not found; Response.End stops the
                    // request before any control is filled.
                    if (this.employeeInfo.EmployeeID == 0)
                    {
                        this.Response.Write("该记录不存在或已经删除!");
                        this.Response.End();
                    }
                    this.txtName.Text = StringHelper.HtmlDecode(this.employeeInfo.Name);
                    // FindByValue yields null for an unknown sex value, so setting Selected throws
                    // and the catch clears the choice.
                    try
                    {
                        this.ddlSex.ClearSelection();
                        this.ddlSex.Items.FindByValue(this.employeeInfo.Sex).Selected = true;
                    }
                    catch
                    {
                        this.ddlSex.SelectedIndex = -1;
                    }
                    this.txtAge.Text = this.employeeInfo.Age.ToString();
                    this.txtBirthDate.Text = this.employeeInfo.BirthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.txtSalary.Text = this.employeeInfo.Salary.ToString();
                    this.txtAddress.Text = StringHelper.HtmlDecode(this.employeeInfo.Address);
                    this.txtMobile.Text = this.employeeInfo.Mobile;
                    this.txtPhone.Text = this.employeeInfo.Phone;
                    this.txtEmail.Text = this.employeeInfo.Email;
                    try
                    {
                        this.ddlDepartments.ClearSelection();
                        this.ddlDepartments.Items.FindByValue(this.employeeInfo.Department).Selected = true;
                    }
                    catch
                    {
                        // A department no longer in the list is added, so that a save keeps it.
                        this.ddlDepartments.Items.Add(this.employeeInfo.Department);
                        this.ddlDepartments.SelectedValue = this.employeeInfo.Department;
                    }
                    this.txtContactMan.Text = StringHelper.HtmlDecode(this.employeeInfo.ContactMan);
                    this.txtRemark.Text = StringHelper.HtmlDecode(this.employeeInfo.Remark);
                    // Kept in ViewState so that btnSubmit_Click can start from the loaded record
                    // on postback. This requires EmployeeInfo to be serializable, and the record
                    // travels with the page.
                    this.ViewState["EmployeeInfo"] = this.employeeInfo;
                }
            }
        }

        /// <summary>
        /// Makes the result row visible and sets its text as given; the message is not HTML-encoded
        /// here.
        /// </summary>
        private void ShowMsg(string sMsg)
        {
            this.trEditResult.Visible = true;
            this.litEditResult.Text = sMsg;
        }
    }
}

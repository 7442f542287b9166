/*
 * Renders the employee edit form and, when the query string holds a positive EmployeeID, fills it
 * from the stored record on the first request only. Page_Load decides the mode, binds the
 * department list by name and copies each stored field into its control. Free text that is stored
 * HTML-encoded is decoded on the way into the controls. ClearControlContent resets the text inputs
 * and the sex choice.
 */
namespace PRINENOR.Modules.DevTemplate.表单页
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using PRINENOR.FX.WebBase;
    using PRINENOR.Modules.DevTemplate.Core.Business;
    using PRINENOR.Modules.DevTemplate.Core.Model;
    using PRINENOR.Utils;
    using PRINENOR.Controls;

    public class employee_edit_autofocus1 : PRINENOR.FX.WebBase.BasePage_Admin_Edit
    {
        /// <summary>
        /// 1 for edit mode, set when EmployeeID is positive; 0 means a blank form for a new record.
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
        protected PRINENOR.Controls.TextBox txtRemark;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        private Employee employee = new Employee();

        /// <summary>
        /// Empties every text input and clears the sex choice; the department list and its
        /// selection are left unchanged.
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

        protected void Page_Load(object sender, EventArgs e)
        {
            // A value of -1, 0 or any negative number leaves flag at 0.
            this.employeeID = this.context.GetIntFromQueryString("EmployeeID");
            if ((this.employeeID != -1) && (this.employeeID > 0))
            {
                this.flag = 1;
            }
            if (!this.Page.IsPostBack)
            {
                // Bound with DepartmentName as the value, so the lookup below matches the stored
                // department by its name.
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
                    // The invariant yyyy-MM-dd format keeps the date text independent of the
                    // server culture.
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
                    // Keeps the id in the hidden field so a later save can tell which record it
                    // belongs to.
                    this.hfKey.Value = this.employeeInfo.EmployeeID.ToString();
                }
            }
        }
    }
}

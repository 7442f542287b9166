/*
 * Prepares an employee edit form. On the first request it binds the department list and, when the
 * query string carries a positive EmployeeID, loads that record into the controls and puts its id
 * into hfKey. Fields stored HTML-encoded are decoded for display, and a missing record ends the
 * response with a message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;

using PRINENOR.Utils;
using System.Globalization;
using PRINENOR.Modules.DevTemplate.Core.Business;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.DevTemplate.Core.Model;

namespace PRINENOR.Modules.DevTemplate.表单页
{
    public partial class employee_edit_ajax1 : BasePage_Admin_Edit
    {
        /// <summary>
        /// Stays 0 for a new record and becomes 1 when a valid id is given.
        /// </summary>
        public int flag; //增加或修改标识
        int employeeID;
        public EmployeeInfo employeeInfo = new EmployeeInfo();
        Employee employee = new Employee();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only a positive id switches to edit mode; -1, 0 and negatives leave flag at 0.
            employeeID = context.GetIntFromQueryString("EmployeeID");

            if (employeeID != -1 && employeeID > 0)
                flag = 1;

            // Controls are filled only on the first request; on postback their posted values are
            // left alone.
            if (!this.Page.IsPostBack)
            {

                Department ep = new Department();
                DataTable dt = ep.GetDataList("", "DepartmentID ASC");

                ddlDepartments.DataSource = dt;
                ddlDepartments.DataTextField = "DepartmentName";
                // Text and value are both the department name, so records hold the name and the
                // lookup below matches on it.
                ddlDepartments.DataValueField = "DepartmentName";

                ddlDepartments.DataBind();

                if (flag == 1)
                {
                    employeeInfo = employee.GetEntity(employeeID);

                    // An entity whose EmployeeID is 0 is treated as not found.
                    if (employeeInfo.EmployeeID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                        return;
                    }

                    this.txtName.Text = StringHelper.HtmlDecode(employeeInfo.Name);
                    try
                    {
                        this.ddlSex.ClearSelection();
                        // FindByValue returns null for an unknown value, so the assignment throws
                        // and the catch leaves no option selected.
                        this.ddlSex.Items.FindByValue(employeeInfo.Sex).Selected = true;
                    }
                    catch
                    {
                        this.ddlSex.SelectedIndex = -1;
                    }
                    this.txtAge.Text = employeeInfo.Age.ToString();

                    // The fixed invariant format keeps the shown date independent of the server
                    // culture.
                    this.txtBirthDate.Text = employeeInfo.BirthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    this.txtSalary.Text = employeeInfo.Salary.ToString();

                    this.txtAddress.Text = StringHelper.HtmlDecode(employeeInfo.Address);
                    this.txtMobile.Text = employeeInfo.Mobile;
                    this.txtPhone.Text = employeeInfo.Phone;
                    this.txtEmail.Text = employeeInfo.Email;
                    try
                    {
                        this.ddlDepartments.ClearSelection();
                        this.ddlDepartments.Items.FindByValue(employeeInfo.Department).Selected = true;
                    }
                    catch
                    {
                        // A department no longer in the list is added, so that a save keeps it.
                        this.ddlDepartments.Items.Add(employeeInfo.Department);
                        this.ddlDepartments.SelectedValue = employeeInfo.Department;
                    }
                    this.txtContactMan.Text = StringHelper.HtmlDecode(employeeInfo.ContactMan);
                    this.txtRemark.Text = StringHelper.HtmlDecode(employeeInfo.Remark);

                    // The id travels back with the posted form so a later save can find the
                    // record.
                    this.hfKey.Value = employeeInfo.EmployeeID.ToString();
                }
            }
        }

        /// <summary>
        /// Resets the inputs for a fresh entry; the department list keeps its selection.
        /// </summary>
        void ClearControlContent()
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
    }
}

/*
 * Edits or adds an employee through two save paths on the same form. A normal postback runs
 * btnSubmit_Click, which reads the controls, adds or updates through the Employee business object
 * and shows the outcome in the trEditResult row. A client callback runs RaiseCallbackEvent, whose
 * Act handles only adding and leaves its reply in the result field for GetCallbackResult.
 * Page_Load sets flag from the query string on every request and, on the first one, binds
 * departments and loads the record, keeping the loaded entity in ViewState for the postback
 * update.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;

using PRINENOR.Utils;
using System.Globalization;
using System.Collections.Generic;
using PRINENOR.Modules.DevTemplate.Core.Business;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.DevTemplate.Core.Model;

namespace PRINENOR.Modules.DevTemplate.表单页
{
    public partial class employee_edit_ajax3 : BasePage_Admin_Edit, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Recomputed from the query string on every request, so the click handler, which runs
        /// after Page_Load, sees the same mode.
        /// </summary>
        public int flag; //增加或修改标识
        int employeeID;
        public string act;
        /// <summary>
        /// Holds a fresh entity until Page_Load or the click handler replaces it; during a callback
        /// it stays fresh, so Act always builds a new record.
        /// </summary>
        public EmployeeInfo employeeInfo = new EmployeeInfo();
        Employee employee = new Employee();
        /// <summary>
        /// Carries the callback reply from Act to GetCallbackResult.
        /// </summary>
        public string result;

        protected void Page_Load(object sender, EventArgs e)
        {
            employeeID = context.GetIntFromQueryString("EmployeeID");

            // Only a positive id switches to edit mode; -1, 0 and negatives leave flag at 0.
            if (employeeID != -1 && employeeID > 0)
                flag = 1;
            if (!this.Page.IsPostBack)
            {
                Department ep = new Department();
                DataTable dt = ep.GetDataList("", "DepartmentID ASC");
                ddlDepartments.DataSource = dt;
                ddlDepartments.DataTextField = "DepartmentName";
                ddlDepartments.DataValueField = "DepartmentName";
                ddlDepartments.DataBind();
                if (flag == 1)
                {
                    employeeInfo = employee.GetEntity(employeeID);

                    // An entity whose EmployeeID is 0 is treated as not found and the response
                    // ends with a message.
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
                    // Keeping the whole entity lets the postback update it without a second read,
                    // and fields the form does not set keep their stored values; ViewState
                    // requires the type to be serializable.
                    this.ViewState["EmployeeInfo"] = employeeInfo;
                }
            }
        }

        /// <summary>
        /// Builds the entity from the posted controls and saves it. After a successful add the
        /// inputs are cleared for the next entry, while an update leaves them showing the saved
        /// values.
        /// </summary>
        public void btnSubmit_Click(object sender, EventArgs e)
        {
            string oldEmployeeName = null;
            if (flag == 0)
            {
                employeeInfo = new EmployeeInfo();
            }
            else
            {
                // The entity comes from the ViewState entry written on the first request, so
                // editing depends on that first load having happened on the same page.
                employeeInfo = (EmployeeInfo)this.ViewState["EmployeeInfo"];
                // Captured before the controls overwrite Name, so Update receives the stored name
                // alongside the new one.
                oldEmployeeName = employeeInfo.Name;
            }
            employeeInfo.Name = StringHelper.HtmlEncode(this.txtName.Text.Trim());
            employeeInfo.Sex = this.ddlSex.SelectedValue;
            // A blank value becomes 0 and a blank date becomes NULL_DATE; text that does not parse
            // is shown as an error message.
            try
            {
                employeeInfo.Age = this.txtAge.Text.Trim() == "" ? 0 : int.Parse(this.txtAge.Text.Trim());
                employeeInfo.BirthDate = this.txtBirthDate.Text.Trim() == "" ? DateHelper.NULL_DATE : DateTime.Parse(this.txtBirthDate.Text.Trim());
                employeeInfo.Salary = this.txtSalary.Text.Trim() == "" ? 0M : decimal.Parse(this.txtSalary.Text.Trim());
            }
            catch (FormatException ex)
            {
                ShowMsg(GetErrorMsg(flag, ex.Message));
                return;
            }

            //以下为省市区三级联动下拉菜单的操作代码
            string province = Request.Form["province1"];
            string city = Request.Form["city1"];
            string zoon = Request.Form["zone1"];
            // Each cascading-dropdown value is split on '|' and the part after the first '|' is
            // kept, so "x|y" stores "y"; an empty field leaves the property untouched.
            if (!string.IsNullOrEmpty(province))
                employeeInfo.Province = province.Split('|')[1];
            if (!string.IsNullOrEmpty(city))
                employeeInfo.City = city.Split('|')[1];
            if (!string.IsNullOrEmpty(zoon))
            {
                employeeInfo.Area = zoon.Split('|')[0];
                employeeInfo.Area = zoon.Split('|')[1];
            }

            employeeInfo.Address = StringHelper.HtmlEncode(this.txtAddress.Text.Trim());
            employeeInfo.Mobile = this.txtMobile.Text.Trim();
            employeeInfo.Phone = this.txtPhone.Text.Trim();
            employeeInfo.Email = this.txtEmail.Text.Trim();
            // The department is stored by name, matching how the list is bound in Page_Load.
            employeeInfo.Department = ddlDepartments.SelectedValue;
            employeeInfo.ContactMan = StringHelper.HtmlEncode(txtContactMan.Text.Trim());
            employeeInfo.Remark = StringHelper.HtmlEncode(this.txtRemark.Text);

            try
            {
                List<string> usedParameters = null;
                string sudInfo = null;
                if (flag == 0)
                {
                    // Every record created here starts with Status "1"; on failure the first entry
                    // of usedParameters becomes the shown message.
                    employeeInfo.Status = "1";
                    int employeeId = 0;
                    bool bl = employee.Add(employeeInfo, out employeeId, out usedParameters, new object[] { });
                    if (bl)
                    {
                        ShowMsg(GetSudMsg(flag, employeeInfo.Name));
                        // flag stays 0, so the cleared form adds another record on the next
                        // submit.
                        ClearControlContent();
                    }
                    else
                    {
                        if (usedParameters != null && usedParameters.Count > 0)
                        {
                            sudInfo = usedParameters[0];
                        }
                        ShowMsg(GetErrorMsg(flag, sudInfo));
                    }
                }
                else//修改
                {
                    bool bl = employee.Update(employeeInfo, oldEmployeeName, out usedParameters);
                    if (bl)
                    {
                        ShowMsg(GetSudMsg(flag, employeeInfo.Name));
                    }
                    else
                    {
                        if (usedParameters != null && usedParameters.Count > 0)
                        {
                            sudInfo = usedParameters[0];
                        }
                        ShowMsg(GetErrorMsg(flag, sudInfo));
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            { }
            catch (Exception ex)
            {
                // A ThreadAbortException, such as Response.End raises, is caught by the empty
                // handler above and never reaches this message; the runtime rethrows it afterwards
                // anyway.
                ShowMsg(GetErrorMsg(flag, ex.Message));
            }

        }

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

        /// <summary>
        /// Makes the result row visible and puts the message in its literal.
        /// </summary>
        void ShowMsg(string sMsg)
        {
            trEditResult.Visible = true;
            litEditResult.Text = sMsg;
        }

        #region
        /// <summary>
        /// ASP.NET calls this after RaiseCallbackEvent in the same request, so it returns what Act
        /// left in result, which stays null when Act handled nothing.
        /// </summary>
        public string GetCallbackResult()
        {
            return result;
        }

        public void RaiseCallbackEvent(string eventArgument)
        {
            string args = eventArgument;
            Act(args);
        }

        /// <summary>
        /// Only the exact, case-sensitive name "Add" is handled; any other name leaves result
        /// unset. The reply is "ok" on success and otherwise an exception message or the first
        /// usedParameters entry, without the stage prefixes used elsewhere.
        /// </summary>
        public void Act(string actName)
        {
            if (actName == "Add")
            {
                // Name is taken from the raw posted field, untrimmed, while the other fields come
                // from the controls.
                employeeInfo.Name = StringHelper.HtmlEncode(Request.Form["txtName"]);
                employeeInfo.Sex = this.ddlSex.SelectedValue;
                try
                {
                    employeeInfo.Age = this.txtAge.Text.Trim() == "" ? 0 : int.Parse(this.txtAge.Text.Trim());

                    employeeInfo.BirthDate = this.txtBirthDate.Text.Trim() == "" ? DateHelper.NULL_DATE : DateTime.Parse(this.txtBirthDate.Text.Trim());

                    employeeInfo.Salary = this.txtSalary.Text.Trim() == "" ? 0M : decimal.Parse(this.txtSalary.Text.Trim());
                }
                catch (FormatException ex)
                {
                    // The FormatException text becomes the reply and nothing is saved.
                    result = ex.Message;
                    return;
                }

                //以下为省市区三级联动下拉菜单的操作代码
                string province = Request.Form["province1"];
                string city = Request.Form["city1"];
                string zoon = Request.Form["zone1"];
                // As on the postback path, the part after the first '|' is kept and an empty field
                // leaves the property untouched.
                if (!string.IsNullOrEmpty(province))
                    employeeInfo.Province = province.Split('|')[1];
                if (!string.IsNullOrEmpty(city))
                    employeeInfo.City = city.Split('|')[1];
                if (!string.IsNullOrEmpty(zoon))
                {
                    employeeInfo.Area = zoon.Split('|')[0];
                    employeeInfo.Area = zoon.Split('|')[1];
                }

                employeeInfo.Address = StringHelper.HtmlEncode(this.txtAddress.Text.Trim());
                employeeInfo.Mobile = this.txtMobile.Text.Trim();
                employeeInfo.Phone = this.txtPhone.Text.Trim();
                employeeInfo.Email = this.txtEmail.Text.Trim();
                employeeInfo.Department = ddlDepartments.SelectedValue;
                employeeInfo.ContactMan = StringHelper.HtmlEncode(txtContactMan.Text.Trim());
                employeeInfo.Remark = StringHelper.HtmlEncode(this.txtRemark.Text);
                try
                {
                    employeeInfo.Status = "1";
                    List<string> usedParameters = null;
                    string sudInfo = null;
                    int employeeId = 0;
                    bool bl = employee.Add(employeeInfo, out employeeId, out usedParameters, new object[] { });


                    if (bl)
                    {
                        // This is the same "ok" marker the plain-text save page writes.
                        result = "ok";
                    }
                    else
                    {
                        if (usedParameters != null && usedParameters.Count > 0)
                        {
                            sudInfo = usedParameters[0];
                        }
                        // Null when Add fails without any usedParameters entry.
                        result = sudInfo;
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception from the save is returned as its bare message.
                    result = ex.Message;
                }

            }
        }
        #endregion
    }
}

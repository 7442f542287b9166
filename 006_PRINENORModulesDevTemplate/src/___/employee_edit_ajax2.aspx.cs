/*
 * Serves an employee form in two modes, chosen by the act query value. Without act, Page_Load
 * renders the form, prefilling it from the stored record when EmployeeID is positive. With act=add
 * or act=update, the request works as a plain-text endpoint. Add or Update reads Request.Form
 * directly, saves through the Employee business object and reports back through an out string
 * rather than an exception. ResponseOk or ResponseError then writes the reply and ends the
 * response. Update depends on the render path having written the record id into hfKey, which the
 * form posts back.
 */
namespace PRINENOR.Modules.DevTemplate.表单页
{
    using System;
    using System.Collections.Generic;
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

    public class employee_edit_ajax2 : PRINENOR.FX.WebBase.BasePage_Admin_Edit
    {
        /// <summary>
        /// Set to 1 in Page_Load when the query string carries a positive EmployeeID, which selects
        /// edit mode; it stays 0 for a new record. Nothing stores it between requests, so it is
        /// recomputed each time.
        /// </summary>
        public int flag;
        /// <summary>
        /// Id read from the query string; only a value above zero leads to a record being loaded.
        /// </summary>
        private int employeeID;
        /// <summary>
        /// Holds the record used for prefilling; in edit mode GetEntity replaces it, otherwise it
        /// stays an empty instance.
        /// </summary>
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
        /// <summary>
        /// Business object through which every load and save on this page goes: GetEntity, Add and
        /// Update.
        /// </summary>
        private Employee employee = new Employee();

        /// <summary>
        /// Builds a new record from the raw posted form values and saves it, returning false with
        /// errorInfo set on any failure. Nothing is thrown to the caller. Mapping and saving sit in
        /// separate try blocks, so the message prefix tells which stage failed.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            EmployeeInfo entity = new EmployeeInfo();
            try
            {
                entity.Name = StringHelper.HtmlEncode(this.Request.Form["txtName"]);
                entity.Sex = this.Request.Form["ddlSex"];
                // Empty input means 0; otherwise the trimmed text must parse, e.g. " 42 " gives 42
                // while "4x" throws FormatException, caught below. A field missing from the post
                // makes Trim throw on null, and that is caught the same way.
                entity.Age = (this.Request.Form["txtAge"].Trim() == "") ? 0 : int.Parse(this.Request.Form["txtAge"].Trim());
                entity.BirthDate = (this.Request.Form["txtBirthDate"].Trim() == "") ? DateHelper.NULL_DATE : DateTime.Parse(this.Request.Form["txtBirthDate"].Trim());
                entity.Salary = (this.Request.Form["txtSalary"].Trim() == "") ? decimal.Zero : decimal.Parse(this.Request.Form["txtSalary"].Trim());
                // The region values are pipe-separated, and each property gets the part after the
                // first pipe, e.g. "a|b" stores "b". A value without a pipe throws
                // IndexOutOfRangeException, which the catch below reports. An empty or missing
                // value leaves the property untouched.
                string province = this.Request.Form["province1"];
                string city = this.Request.Form["city1"];
                string zone = this.Request.Form["zone1"];
                if (!string.IsNullOrEmpty(province))
                {
                    entity.Province = province.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(city))
                {
                    entity.City = city.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zone))
                {
                    entity.Area = zone.Split('|')[0];
                    entity.Area = zone.Split('|')[1];
                }
                // Free-text fields are HTML-encoded before storing; the render path decodes them
                // again when prefilling the controls.
                entity.Address = StringHelper.HtmlEncode(this.Request.Form["txtAddress"].Trim());
                entity.Mobile = this.Request.Form["txtMobile"].Trim();
                entity.Phone = this.Request.Form["txtPhone"].Trim();
                entity.Email = this.Request.Form["txtEmail"].Trim();
                entity.Department = this.Request.Form["ddlDepartments"].Trim();
                entity.ContactMan = StringHelper.HtmlEncode(this.Request.Form["txtContactMan"].Trim());
                entity.Remark = StringHelper.HtmlEncode(this.Request.Form["txtRemark"].Trim());
                // The required-name check runs only after every field has been mapped, so a parse
                // error is reported before a missing name. This message carries the code prefix
                // 01.
                if (string.IsNullOrEmpty(entity.Name))
                {
                    errorInfo = "01|姓名不能为空!";
                    return false;
                }
            }
            catch (Exception exception)
            {
                errorInfo = "数据赋值及校验失败：" + exception.Message;
                return false;
            }
            try
            {
                // New records are always saved with Status "1".
                entity.Status = "1";
                List<string> propNameList = null;
                string errorMsg = null;
                int identity = 0;
                // When Employee.Add fails it reports reasons through propNameList. Only the first
                // entry becomes errorInfo, and with a null or empty list errorInfo ends up null.
                if (this.employee.Add(entity, out identity, out propNameList))
                {
                    return true;
                }
                if ((propNameList != null) && (propNameList.Count > 0))
                {
                    errorMsg = propNameList[0];
                }
                errorInfo = errorMsg;
                return false;
            }
            catch (Exception exception)
            {
                errorInfo = "数据添加失败：" + exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Applies the same mapping as Add, but to the stored record identified by the posted hfKey
        /// value. Loading, mapping and saving each have their own try block and message prefix.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // hfKey is posted with the form; a missing or non-numeric value makes int.Parse throw,
            // and that is reported as a load failure.
            string key = this.Request.Form["hfKey"];
            string originalObjectKey = null;
            EmployeeInfo entity = null;
            try
            {
                entity = this.employee.GetEntity(int.Parse(key));
            }
            catch (Exception exception)
            {
                errorInfo = "获取源数据失败：" + exception.Message;
                return false;
            }
            // The stored name is captured before the form values overwrite it. It is then passed
            // to Employee.Update together with the edited entity.
            originalObjectKey = entity.Name;
            try
            {
                entity.Name = StringHelper.HtmlEncode(this.Request.Form["txtName"]);
                entity.Sex = this.Request.Form["ddlSex"];
                entity.Age = (this.Request.Form["txtAge"].Trim() == "") ? 0 : int.Parse(this.Request.Form["txtAge"].Trim());
                entity.BirthDate = (this.Request.Form["txtBirthDate"].Trim() == "") ? DateHelper.NULL_DATE : DateTime.Parse(this.Request.Form["txtBirthDate"].Trim());
                entity.Salary = (this.Request.Form["txtSalary"].Trim() == "") ? decimal.Zero : decimal.Parse(this.Request.Form["txtSalary"].Trim());
                string province = this.Request.Form["province1"];
                string city = this.Request.Form["city1"];
                string zone = this.Request.Form["zone1"];
                if (!string.IsNullOrEmpty(province))
                {
                    entity.Province = province.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(city))
                {
                    entity.City = city.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zone))
                {
                    entity.Area = zone.Split('|')[0];
                    entity.Area = zone.Split('|')[1];
                }
                entity.Address = StringHelper.HtmlEncode(this.Request.Form["txtAddress"].Trim());
                entity.Mobile = this.Request.Form["txtMobile"].Trim();
                entity.Phone = this.Request.Form["txtPhone"].Trim();
                entity.Email = this.Request.Form["txtEmail"].Trim();
                entity.Department = this.Request.Form["ddlDepartments"].Trim();
                entity.ContactMan = StringHelper.HtmlEncode(this.Request.Form["txtContactMan"].Trim());
                entity.Remark = StringHelper.HtmlEncode(this.Request.Form["txtRemark"].Trim());
                if (string.IsNullOrEmpty(entity.Name))
                {
                    errorInfo = "01|姓名不能为空!";
                    return false;
                }
            }
            catch (Exception exception)
            {
                errorInfo = "数据赋值及校验失败：" + exception.Message;
                return false;
            }
            try
            {
                List<string> propNameList = null;
                string errorMsg = null;
                if (this.employee.Update(entity, originalObjectKey, out propNameList))
                {
                    return true;
                }
                if ((propNameList != null) && (propNameList.Count > 0))
                {
                    errorMsg = propNameList[0];
                }
                errorInfo = errorMsg;
                return false;
            }
            catch (Exception exception)
            {
                errorInfo = "数据更新失败：" + exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes the plain-text success marker; Response.End stops the request so no page markup
        /// follows it.
        /// </summary>
        private void ResponseOk()
        {
            this.Response.Write("ok");
            this.Response.End();
        }

        /// <summary>
        /// Sends the error text as the whole response body and ends the request the same way as
        /// ResponseOk.
        /// </summary>
        private void ResponseError(string errorInfo)
        {
            this.Response.Write(errorInfo);
            this.Response.End();
        }

        /// <summary>
        /// With an act query value the page acts as an endpoint and never renders; without one it
        /// renders the form.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased, so act=ADD or act=Update match as well.
                act = act.ToLower();
                bool succeeded = false;
                string errorInfo = null;
                if (act != null)
                {
                    if (act != "update")
                    {
                        if (act == "add")
                        {
                            succeeded = this.Add(out errorInfo);
                        }
                    }
                    else
                    {
                        succeeded = this.Update(out errorInfo);
                    }
                }
                if (succeeded)
                {
                    this.ResponseOk();
                }
                else
                {
                    // Reached both when a save failed and when act is neither add nor update. Only
                    // the second case replaces errorInfo, and act is HTML-encoded because it is
                    // echoed back.
                    if ((act != "add") && (act != "update"))
                    {
                        errorInfo = "未知的参数值：act=" + this.Server.HtmlEncode(act);
                    }
                    this.ResponseError(errorInfo);
                }
            }
            else
            {
                // Only a positive id turns on edit mode; 0, -1 or any negative value leaves an
                // empty form for a new record.
                this.employeeID = this.context.GetIntFromQueryString("EmployeeID");
                if ((this.employeeID != -1) && (this.employeeID > 0))
                {
                    this.flag = 1;
                }
                // Controls are filled only on the first request; on a postback they keep their
                // posted state.
                if (!this.Page.IsPostBack)
                {
                    // Departments are bound in DepartmentID order, with the name as both text and
                    // value. The department is therefore stored, and later matched, by its name.
                    DataTable dataList = new Department().GetDataList("", "DepartmentID ASC");
                    this.ddlDepartments.DataSource = dataList;
                    this.ddlDepartments.DataTextField = "DepartmentName";
                    this.ddlDepartments.DataValueField = "DepartmentName";
                    this.ddlDepartments.DataBind();
                    if (this.flag == 1)
                    {
                        this.employeeInfo = this.employee.GetEntity(this.employeeID);
                        // An id that loads no record comes back with EmployeeID 0. The message is
                        // written and Response.End stops the request before any control is filled.
                        if (this.employeeInfo.EmployeeID == 0)
                        {
                            this.Response.Write("该记录不存在或已经删除!");
                            this.Response.End();
                        }
                        this.txtName.Text = StringHelper.HtmlDecode(this.employeeInfo.Name);
                        // FindByValue returns null when the stored sex is not an item, so setting
                        // Selected throws and the catch leaves nothing selected.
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
                        // Written as yyyy-MM-dd with the invariant culture, a form that
                        // DateTime.Parse reads back when the record is saved.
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
                        // The record id goes into the hidden field that the update request posts
                        // back as hfKey.
                        this.hfKey.Value = this.employeeInfo.EmployeeID.ToString();
                    }
                }
            }
        }
    }
}

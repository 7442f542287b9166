/*
 * Serves one employee form for both creating and editing. A positive EmployeeID in the query
 * string switches it into edit mode. The first load fills the department list and, when editing,
 * loads the record into the controls and stores it in ViewState. The submit handler rebuilds the
 * entity from the controls, the posted province/city/zone fields and, when editing, the ViewState
 * copy. It then calls Employee.Add or Employee.Update and shows the result through ShowMsg.
 * Because the mode is recomputed from the URL on every request, the same query string must stay on
 * the postback.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;

using PRINENOR.Modules.DevTemplate.Core;
using PRINENOR.Modules.DevTemplate.Core.Model;
using PRINENOR.Modules.DevTemplate.Core.Business;

namespace PRINENOR.Modules.DevTemplate.表单页
{
    /// <summary>
    /// GetErrorMsg, GetSudMsg and the context helper come from the BasePage_Admin_Edit base class.
    /// </summary>
    public class employee_edit_4 : BasePage_Admin_Edit
    {
        /// <summary>
        /// Mode switch: 1 for editing an existing record, 0 (the default) for creating one.
        /// </summary>
        public int flag;
        /// <summary>
        /// Positive values select edit mode. A value of -1, or anything else not above 0, keeps
        /// create mode.
        /// </summary>
        private int employeeID;
        #region 包含components Controls; Declared fields
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected PRINENOR.Controls.TextBox txtName;
        protected System.Web.UI.WebControls.DropDownList ddlSex;
        protected PRINENOR.Controls.TextBox txtAge;
        protected PRINENOR.Controls.TextBox txtBirthDate;
        protected PRINENOR.Controls.TextBox txtSalary;
        protected PRINENOR.Controls.TextBox txtAddress;
        protected PRINENOR.Controls.TextBox txtMobile;
        protected PRINENOR.Controls.TextBox txtPhone;
        protected PRINENOR.Controls.TextBox txtEmail;
        protected System.Web.UI.WebControls.DropDownList ddlDepartments;
        protected System.Web.UI.WebControls.TextBox txtContactMan;
        protected System.Web.UI.WebControls.HiddenField txtContactMan_hiddenValue;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.Label lblResult;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        #endregion
        //业务对象

        //全局员工信息
        public EmployeeInfo employeeInfo = new EmployeeInfo();
        /// <summary>
        /// Employee business object used for GetEntity, Add and Update.
        /// </summary>
        private Employee employee = new Employee();

        //页面ViewState包括employeeInfo

        #region 头，绑定数据

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // With ?EmployeeID=7 this gives 7 and flag becomes 1. Without the parameter, the -1
            // check keeps flag at 0.
            employeeID = this.context.GetIntFromQueryString("EmployeeID");
            if (employeeID != -1
                && employeeID > 0)
            {
                flag = 1; //flag=1,则为编辑模式
            }

            if (!Page.IsPostBack)
            {
                ///绑定员工所在部门
                ///
                Department departmentObj = new Department();
                // All departments are bound in DepartmentID order.
                DataTable dtDeparment = departmentObj.GetDataList("", "DepartmentID ASC");
                ddlDepartments.DataSource = dtDeparment;
                ddlDepartments.DataTextField = "DepartmentName";
                // Text and value are both DepartmentName, so the saved Department field holds a
                // name, not an id.
                ddlDepartments.DataValueField = "DepartmentName";
                ddlDepartments.DataBind();

                if (flag == 1)
                {
                    employeeInfo = employee.GetEntity(employeeID);
                    // An EmployeeID of 0 on the returned entity is taken to mean "not found". The
                    // message is written and Response.End ends the request before any control is
                    // filled.
                    if (employeeInfo.EmployeeID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    txtName.Text = StringHelper.HtmlDecode(employeeInfo.Name);
                    try
                    {
                        ddlSex.ClearSelection();
                        // If the stored sex is not among the items, FindByValue gives null, the
                        // assignment throws, and the catch clears the selection.
                        ddlSex.Items.FindByValue(employeeInfo.Sex).Selected = true;
                    }
                    catch
                    {
                        ddlSex.SelectedIndex = -1;
                    }

                    txtAge.Text = employeeInfo.Age.ToString();
                    // Formats the date as yyyy-MM-dd with the invariant culture, for example
                    // "2001-12-31".
                    txtBirthDate.Text = employeeInfo.BirthDate.ToString("yyyy-MM-dd"
                        , CultureInfo.InvariantCulture);
                    txtSalary.Text = employeeInfo.Salary.ToString();
                    txtAddress.Text = StringHelper.HtmlDecode(employeeInfo.Address);
                    txtMobile.Text = employeeInfo.Mobile;
                    txtPhone.Text = employeeInfo.Phone;
                    txtEmail.Text = employeeInfo.Email;
                    try
                    {
                        ddlDepartments.ClearSelection();
                        ddlDepartments.Items.FindByValue(employeeInfo.Department).Selected = true;
                    }
                    catch
                    {
                        // A department no longer in the list is added, so that a save keeps it.
                        ddlDepartments.Items.Add(employeeInfo.Department);
                        ddlDepartments.SelectedValue = employeeInfo.Department;
                    }
                    txtContactMan.Text = StringHelper.HtmlDecode(employeeInfo.ContactMan);
                    txtRemark.Text = StringHelper.HtmlDecode(employeeInfo.Remark);
                    //传其他值，以便编辑时保存
                    ViewState["EmployeeInfo"] = employeeInfo;



                }
            }
        }
        #endregion

        #region 保存修改

        public void btnSubmit_Click(object sender, System.EventArgs e)
        {
            string oldName = null;
            if (flag == 0)
            {
                employeeInfo = new EmployeeInfo();
            }
            else
            {
                // The ViewState copy keeps every field the form does not edit, so Update does not
                // blank them. For this to work, EmployeeInfo has to be serializable.
                employeeInfo = (EmployeeInfo)ViewState["EmployeeInfo"];
                // Captured before the new name is assigned, because Update takes the previous name
                // as a separate argument.
                oldName = employeeInfo.Name;
            }
            employeeInfo.Name = StringHelper.HtmlEncode(txtName.Text.Trim());
            employeeInfo.Sex = ddlSex.SelectedValue;
            try
            {
                // Blank boxes map to 0, DateHelper.NULL_DATE and 0. A non-numeric entry raises a
                // FormatException, which is reported and ends the handler before saving, leaving
                // the typed values on the page.
                employeeInfo.Age = txtAge.Text.Trim() == "" ? 0 : int.Parse(txtAge.Text.Trim());
                employeeInfo.BirthDate = txtBirthDate.Text.Trim() == "" ? DateHelper.NULL_DATE : DateTime.Parse(txtBirthDate.Text.Trim());
                employeeInfo.Salary = txtSalary.Text.Trim() == "" ? 0 : decimal.Parse(txtSalary.Text.Trim());
            }
            catch (FormatException ex)
            {
                ShowMsg(this.GetErrorMsg(flag, ex.Message));
                return;
            }

            // Each value is split on '|' and its index-1 part is kept, for example "p|q" gives
            // "q". Area ends with the index-1 part of zone1. When a field is empty, the entity's
            // current value stays.
            string provinceName = Request.Form["province1"];
            string cityName = Request.Form["city1"];
            string districtName = Request.Form["zone1"];
            if (!string.IsNullOrEmpty(provinceName))
            {
                //截取省市区真正的值
                employeeInfo.Province = provinceName.Split('|')[1];
            }
            if (!string.IsNullOrEmpty(cityName))
            {
                employeeInfo.City = cityName.Split('|')[1];
            }
            if (!string.IsNullOrEmpty(districtName))
            {
                employeeInfo.Area = districtName.Split('|')[0];
                employeeInfo.Area = districtName.Split('|')[1];
            }
            employeeInfo.Address = StringHelper.HtmlEncode(txtAddress.Text.Trim());
            employeeInfo.Mobile = txtMobile.Text.Trim();
            employeeInfo.Phone = txtPhone.Text.Trim();
            employeeInfo.Email = txtEmail.Text.Trim();
            employeeInfo.Department = ddlDepartments.SelectedValue;
            employeeInfo.ContactMan = StringHelper.HtmlEncode(txtContactMan.Text.Trim());
            // The remark is HTML-encoded but, unlike the other boxes, not trimmed.
            employeeInfo.Remark = StringHelper.HtmlEncode(txtRemark.Text);
            // A ThreadAbortException, as raised by Response.End, is swallowed without a message.
            // Other exceptions from the business calls are displayed via GetErrorMsg.
            try
            {
                List<string> messages = null;
                string strMsg = null;
                if (flag == 0)
                {
                    // ToString("d") stores the numeric value of OnJob as text.
                    employeeInfo.Status = PRINENOR.Modules.DevTemplate.Core.Enums.EmployeeStatus.OnJob.ToString("d");  ///自动生成的纪录是正常状态的
                    int addedEmployeeID = 0;
                    if (employee.Add(employeeInfo, out addedEmployeeID, out messages))
                    {
                        ShowMsg(this.GetSudMsg(flag, employeeInfo.Name));
                        // Only a successful add empties the form. A failed add or any edit keeps
                        // what the user entered.
                        ClearControlContent();
                    }
                    else
                    {
                        // The first message from the business layer, if any, becomes the error
                        // text. Otherwise null is passed.
                        if (messages != null && messages.Count > 0) strMsg = messages[0];
                        ShowMsg(this.GetErrorMsg(flag, strMsg));
                    }
                }
                else
                {
                    bool result = employee.Update(employeeInfo, oldName, out messages);
                    if (result)
                    {
                        ShowMsg(this.GetSudMsg(flag, employeeInfo.Name));
                    }
                    else
                    {
                        if (messages != null && messages.Count > 0) strMsg = messages[0];
                        ShowMsg(this.GetErrorMsg(flag, strMsg));
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                ShowMsg(this.GetErrorMsg(flag, ex.Message));
            }
        }

        #endregion

        #region 公共调用

        /// <summary>
        /// Resets the text boxes and the sex choice. The department drop-down keeps its selection.
        /// </summary>
        private void ClearControlContent()
        {
            txtName.Text = "";
            ddlSex.SelectedIndex = -1;
            txtAge.Text = "";
            txtBirthDate.Text = "";
            txtSalary.Text = "";
            txtAddress.Text = "";
            txtMobile.Text = "";
            txtPhone.Text = "";
            txtEmail.Text = "";
            txtContactMan.Text = "";
            txtRemark.Text = "";
        }

        /// <summary>
        /// Shows the result row and sets its text. Every outcome of the click handler goes through
        /// here.
        /// </summary>
        private void ShowMsg(string sMsg)
        {
            trEditResult.Visible = true;
            litEditResult.Text = sMsg;
        }

        #endregion
    }
}

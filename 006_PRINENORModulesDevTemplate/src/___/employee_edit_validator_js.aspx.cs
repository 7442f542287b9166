/*
 * Edits one employee record or adds a new one in a web form. Page_Load picks the mode from the
 * EmployeeID query value and binds the department list. In edit mode, on the first request, it
 * also fills the controls from the stored entity and keeps that entity in ViewState.
 * btnSubmit_Click rebuilds the entity, using a fresh one when adding and the ViewState copy when
 * editing. It copies control values and posted region values into it, then calls Add or Update on
 * the business component. Results and errors appear through ShowMsg in one result row.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Data;

using VA.Utils;

using VA.FX.WebBase;

using PRINENOR.Modules.DevTemplate.Core.Business;
using PRINENOR.Modules.DevTemplate.Core.Model;

namespace PRINENOR.Modules.DevTemplate.表单页
{
    /// <summary>
    /// 标准编辑UI样式，添加验证器2011年新的写法（参考自5月份移动办公）
    /// </summary>
    public partial class employee_edit_validator_js : BasePage_Admin_Edit
    {
        public int flag = 0; // 功能模式  0 - 添加新记录 1 - 编辑已存在记录
        private int employeeID;
        public EmployeeInfo employeeInfo = new EmployeeInfo();

        /// <summary>
        ///  业务逻辑组件
        /// </summary>
        private Employee employee = new Employee();

        /// <summary>
        ///  页面加载事件处理方法
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, so flag is set again before
            // btnSubmit_Click runs and edit mode carries over to the postback.
            employeeID = context.GetIntFromQueryString("EmployeeID");

            // Any value of 0 or below, -1 included, leaves flag at 0, so the page works as an add
            // form.
            if (employeeID != -1 && employeeID > 0)
            {
                // 如果表ID存在，则处于编辑修改记录状态
                flag = 1;
            }

            if (!this.Page.IsPostBack)
            {
                // Both text and value are the department name, so the name is what gets saved in
                // Department and what FindByValue matches on when editing.
                DataTable dt = new Department().GetDataList("", "DepartmentID ASC");
                ddlDepartments.DataSource = dt;
                ddlDepartments.DataTextField = "DepartmentName";
                ddlDepartments.DataValueField = "DepartmentName";
                ddlDepartments.DataBind();

                // 如果是编辑状态, 加载记录值，供用户修改
                if (flag == 1)
                {
                    employeeInfo = employee.GetEntity(employeeID);
                    // An entity with EmployeeID 0 is taken as not found, and Response.End stops
                    // the request before any control is filled.
                    if (employeeInfo.EmployeeID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // 初始化当前表单控件的值
                    txtName.Text = StringHelper.HtmlDecode(employeeInfo.Name);
                    try
                    {
                        ddlSex.ClearSelection();
                        // FindByValue returns null when no item has that value, so the Selected
                        // assignment throws and the catch leaves the list with no selection.
                        ddlSex.Items.FindByValue(employeeInfo.Sex).Selected = true;
                    }
                    catch
                    {
                        ddlSex.SelectedIndex = -1;
                    }

                    txtAge.Text = employeeInfo.Age.ToString();
                    // Written in invariant yyyy-MM-dd form, e.g. 1985-03-07, whatever the server
                    // culture is.
                    txtBirthDate.Text = employeeInfo.BirthDate.ToString("yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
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
                    // Kept in ViewState so the click handler can update this same entity on
                    // postback, with fields that have no control unchanged. This requires
                    // EmployeeInfo to be serializable.
                    ViewState["EmployeeInfo"] = employeeInfo;
                }
            }
        }
        #region 数据提交方法
        /// <summary>
        /// 本新增数据功能提交按钮处理方法
        /// </summary>
        public void btnSubmit_Click(Object sender, EventArgs e)
        {
            string oldName = null;
            // In edit mode the ViewState copy is used. Its Name is still the stored value at this
            // point and is kept as oldName for Update.
            if (flag == 0)
            {
                employeeInfo = new EmployeeInfo();
            }
            else
            {
                employeeInfo = (EmployeeInfo)ViewState["EmployeeInfo"];
                oldName = employeeInfo.Name;
            }
            // 从表单中提取信息
            employeeInfo.Name = StringHelper.HtmlEncode(txtName.Text.Trim());
            employeeInfo.Sex = ddlSex.SelectedValue;

            // An empty field becomes 0 or NULL_DATE. Text that does not parse throws
            // FormatException, which is shown as an error message. DateTime.Parse uses the
            // current culture.
            try
            {
                // For example "30" gives 30, and a field holding only spaces trims to "" and gives
                // 0.
                employeeInfo.Age = txtAge.Text.Trim() == "" ? 0 : int.Parse(txtAge.Text.Trim());
                employeeInfo.BirthDate = txtBirthDate.Text.Trim() == ""
                                             ? DateHelper.NULL_DATE
                                             : DateTime.Parse(txtBirthDate.Text.Trim());
                employeeInfo.Salary = txtSalary.Text.Trim() == "" ? 0 : decimal.Parse(txtSalary.Text.Trim());
            }
            catch (FormatException ex)
            {
                ShowMsg(GetErrorMsg(flag, ex.Message));
                return;
            }

            // 地区
            string province = Request.Form["province1"];
            string city = Request.Form["city1"];
            string zone = Request.Form["zone1"];

            // Each region value is split on '|' and the second part is stored, so it must contain
            // a '|'. For example "p|q" stores "q". A missing or empty field leaves the stored
            // value unchanged.
            if (!string.IsNullOrEmpty(province))
            {
                employeeInfo.Province = province.Split('|')[1];
            }
            if (!string.IsNullOrEmpty(city))
            {
                employeeInfo.City = city.Split('|')[1];
            }
            if (!string.IsNullOrEmpty(zone))
            {
                employeeInfo.Area = zone.Split('|')[0];
                employeeInfo.Area = zone.Split('|')[1];
            }
            employeeInfo.Address = StringHelper.HtmlEncode(txtAddress.Text.Trim());

            employeeInfo.Mobile = txtMobile.Text.Trim();
            employeeInfo.Phone = txtPhone.Text.Trim();
            employeeInfo.Email = txtEmail.Text.Trim();
            employeeInfo.Department = ddlDepartments.SelectedValue;
            employeeInfo.ContactMan = StringHelper.HtmlEncode(txtContactMan.Text.Trim());

            // Unlike the other text fields, Remark is encoded without trimming, so its surrounding
            // whitespace is kept.
            employeeInfo.Remark = StringHelper.HtmlEncode(txtRemark.Text);

            // ThreadAbortException is caught and ignored so it never shows as an error message.
            // Any other exception from Add or Update ends as an error message.
            try
            {
                List<string> msgs = null;
                string msg = null;
                if (flag == 0)
                {
                    // New records get Status "1". In edit mode Status keeps the value from the
                    // ViewState copy.
                    employeeInfo.Status = "1";
                    int result;
                    // 调用业务逻辑方法实施数据入库操作
                    bool opResult = employee.Add(employeeInfo, out result,out msgs);
                    // 数据操作成功
                    if (opResult)
                    {
                        // After a successful add the controls are cleared so another record can be
                        // entered; the message still names the saved employee.
                        ShowMsg(GetSudMsg(flag, employeeInfo.Name));
                        // 清空本页内容
                        ClearControlContent();
                    }
                    else
                    {
                        // 数据操作失败
                        if (msgs != null && msgs.Count > 0)
                        {
                            // Only the first message from the business layer is shown. With none,
                            // msg stays null.
                            msg = msgs[0];
                        }
                        ShowMsg(GetErrorMsg(flag, msg));
                        return;
                    }
                }
                else
                {
                    // 调用业务逻辑方法实施数据更新操作
                   bool opResult = employee.Update(employeeInfo,oldName, out msgs);
                    // 数据操作成功
                   if (opResult)
                    {
                        // After an update the controls keep the values just saved.
                        ShowMsg(GetSudMsg(flag, employeeInfo.Name));
                    }
                    else
                    {
                        // 数据操作失败
                        if (msgs != null && msgs.Count > 0)
                        {
                            msg = msgs[0];
                        }
                        ShowMsg(GetErrorMsg(flag, msg));
                        return;
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception eee)
            {
                ShowMsg(GetErrorMsg(flag, eee.Message));
            }
        }

        #endregion

        #region 对象方法集

        /// <summary>
        /// 清空本页控件内容
        /// </summary>
        private void ClearControlContent()
        {
            txtName.Text = "";
            // Clears the sex selection only; the department list and the region fields are not
            // reset here.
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
        /// 本对象内部使用私有方法-操作失败后消息提示框显示的重载方法
        /// </summary>
        private void ShowMsg(string sMsg)
        {
            trEditResult.Visible = true;
            // The message is put into the Literal as given, so any markup in it is rendered.
            litEditResult.Text = sMsg;
        }

        #endregion
    }
}

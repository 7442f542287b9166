/*
 * Saves an employee record posted by a form, choosing add or update from the act query-string
 * value and answering in plain text. Page_Load dispatches to Add or Update. Each one copies the
 * posted fields into an EmployeeInfo, requires a non-empty name, calls the Employee business
 * object and returns a flag plus an error message through an out parameter. On success the body is
 * exactly "ok" and the response ends. On failure the body is the message: a stage-prefixed
 * exception text, the "01|" empty-name message, or the first entry the business call put in
 * usedParameters.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;

using PRINENOR.Utils;

using System.Collections.Generic;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.DevTemplate.Core.Business;
using PRINENOR.Modules.DevTemplate.Core.Model;

namespace PRINENOR.Modules.DevTemplate.表单页
{
    public partial class dataact : BasePage_Admin_Edit
    {
        /// <summary>
        /// One business object serves both Add and Update within the request.
        /// </summary>
        Employee employee = new Employee();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Lowercasing lets "Add", "ADD" and "add" reach the same case.
            string act = Request.QueryString["act"].ToLower();

            bool result = false;
            string errorInfo = null;

            // Any other act falls through with result false and is reported as unknown below.
            switch (act)
            {
                case "add":
                    result = Add(out errorInfo);
                    break;
                case "update":
                    result = Update(out errorInfo);
                    break;
                default:
                    break;
            }

            if (result)
            {
                ResponseOk();
                return;
            }

            // For a known act the message already set by Add or Update is kept unchanged; only the
            // unknown case is given a new one.
            if (act != "add" && act != "update")
            {
                errorInfo = "未知的参数值：act=" + act;
            }

            ResponseError(errorInfo);
        }

        /// <summary>
        /// Works in two guarded stages, copying and checking the form values first and saving
        /// second, so the prefix on an exception message tells which stage failed. The record
        /// reaches the business layer only once every field has parsed and the name is non-empty.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty; //默认无报错

            EmployeeInfo employeeInfo = new EmployeeInfo();
            try
            {
                employeeInfo.Name = StringHelper.HtmlEncode(Request.Form["txtName"]);
                employeeInfo.Sex = Request.Form["ddlSex"];
                // A blank age becomes 0 and " 35 " becomes 35, while text such as "abc" throws
                // FormatException, which the catch below turns into the assignment-stage message.
                employeeInfo.Age = Request.Form["txtAge"].Trim() == "" ? 0 : int.Parse(Request.Form["txtAge"].Trim());
                // DateTime.Parse uses the server's current culture, so the date layouts it accepts
                // depend on that culture.
                employeeInfo.BirthDate = Request.Form["txtBirthDate"].Trim() == "" ? DateHelper.NULL_DATE : DateTime.Parse(Request.Form["txtBirthDate"].Trim());
                employeeInfo.Salary = Request.Form["txtSalary"].Trim() == "" ? 0M : decimal.Parse(Request.Form["txtSalary"].Trim());

                //以下为省市区三级联动下拉菜单的操作代码
                string province = Request.Form["province1"];
                string city = Request.Form["city1"];
                string zone = Request.Form["zone1"];
                // Each cascading-dropdown value is split on '|' and the part after the first '|'
                // is kept, so "x|y" stores "y". An empty field leaves the property untouched, and
                // a value without '|' throws IndexOutOfRangeException, which the catch below
                // reports.
                if (!string.IsNullOrEmpty(province))
                    employeeInfo.Province = province.Split('|')[1];
                if (!string.IsNullOrEmpty(city))
                    employeeInfo.City = city.Split('|')[1];
                if (!string.IsNullOrEmpty(zone))
                {
                    employeeInfo.Area = zone.Split('|')[0];
                    employeeInfo.Area = zone.Split('|')[1];
                }

                // A field missing from the post makes Trim throw NullReferenceException, so these
                // fields must always be sent; the catch below reports it.
                employeeInfo.Address = StringHelper.HtmlEncode(Request.Form["txtAddress"].Trim());
                employeeInfo.Mobile = Request.Form["txtMobile"].Trim();
                employeeInfo.Phone = Request.Form["txtPhone"].Trim();
                employeeInfo.Email = Request.Form["txtEmail"].Trim();
                employeeInfo.Department = Request.Form["ddlDepartments"].Trim();
                employeeInfo.ContactMan = StringHelper.HtmlEncode(Request.Form["txtContactMan"].Trim());
                employeeInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"].Trim());

                // This check runs after all fields are assigned, so a parse failure is reported
                // ahead of an empty name.
                if (string.IsNullOrEmpty(employeeInfo.Name))
                {
                    errorInfo = "01|姓名不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //添加数据
            try
            {
                // Every record created here starts with Status "1".
                employeeInfo.Status = "1";
                List<string> usedParameters = null;
                string sudInfo = null;
                int employeeId = 0;
                // On failure the first entry of usedParameters becomes the message returned to
                // Page_Load.
                bool bl = employee.Add(employeeInfo, out employeeId, out usedParameters, new object[] { });


                if (bl)
                {
                    return true;
                }
                else
                {
                    // If Add reports failure with a null or empty list, errorInfo ends up null.
                    if (usedParameters != null && usedParameters.Count > 0)
                    {
                        sudInfo = usedParameters[0];
                    }
                    errorInfo = sudInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据添加失败：" + ex.Message; //供调用方输出
                return false;
            }
        }

        /// <summary>
        /// Loads the stored record by the id posted in hfKey, overwrites its fields from the form
        /// and saves it. The stages are guarded separately, and their prefixes show whether
        /// loading, assigning or saving failed. Fields the form does not set keep their stored
        /// values.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty; //默认无报错

            string employeeId = Request.Form["hfKey"];

            string oldEmployeeName = null;
            EmployeeInfo employeeInfo = null;

            try
            {
                // A missing or non-numeric hfKey makes int.Parse throw, which is reported with the
                // load-stage prefix.
                employeeInfo = employee.GetEntity(int.Parse(employeeId));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message; //供调用方输出
                return false;
            }

            // Captured before the form overwrites Name, so Update receives the stored name
            // alongside the new one.
            oldEmployeeName = employeeInfo.Name;

            try
            {
                employeeInfo.Name = StringHelper.HtmlEncode(Request.Form["txtName"]);
                employeeInfo.Sex = Request.Form["ddlSex"];
                employeeInfo.Age = Request.Form["txtAge"].Trim() == "" ? 0 : int.Parse(Request.Form["txtAge"].Trim());
                employeeInfo.BirthDate = Request.Form["txtBirthDate"].Trim() == "" ? DateHelper.NULL_DATE : DateTime.Parse(Request.Form["txtBirthDate"].Trim());
                employeeInfo.Salary = Request.Form["txtSalary"].Trim() == "" ? 0M : decimal.Parse(Request.Form["txtSalary"].Trim());


                string province = Request.Form["province1"];
                string city = Request.Form["city1"];
                string zone = Request.Form["zone1"];
                if (!string.IsNullOrEmpty(province))
                    employeeInfo.Province = province.Split('|')[1];
                if (!string.IsNullOrEmpty(city))
                    employeeInfo.City = city.Split('|')[1];
                if (!string.IsNullOrEmpty(zone))
                {
                    employeeInfo.Area = zone.Split('|')[0];
                    employeeInfo.Area = zone.Split('|')[1];
                }

                employeeInfo.Address = StringHelper.HtmlEncode(Request.Form["txtAddress"].Trim());
                employeeInfo.Mobile = Request.Form["txtMobile"].Trim();
                employeeInfo.Phone = Request.Form["txtPhone"].Trim();
                employeeInfo.Email = Request.Form["txtEmail"].Trim();
                employeeInfo.Department = Request.Form["ddlDepartments"].Trim();
                employeeInfo.ContactMan = StringHelper.HtmlEncode(Request.Form["txtContactMan"].Trim());
                employeeInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"].Trim());

                if (string.IsNullOrEmpty(employeeInfo.Name))
                {
                    errorInfo = "01|姓名不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message; //供调用方输出
                return false;
            }

            try
            {
                List<string> usedParameters = null;
                string sudInfo = null;
                // Unlike Add, Status is not reassigned here, so the stored status is kept.
                bool bl = employee.Update(employeeInfo, oldEmployeeName, out usedParameters);

                if (bl)
                {
                    return true;
                }
                else
                {
                    if (usedParameters != null && usedParameters.Count > 0)
                    {
                        sudInfo = usedParameters[0];
                    }
                    errorInfo = sudInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据更新失败：" + ex.Message; //供调用方输出
                return false;
            }
        }

        private void ResponseOk()
        {
            // Response.End stops the page right after the marker so nothing else is appended to
            // the body.
            Response.Write("ok"); //web系统和api系统调用成功后的通信协议
            Response.End();
        }

        /// <summary>
        /// Writes the message as the body without ending the response.
        /// </summary>
        private void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
        }
    }
}

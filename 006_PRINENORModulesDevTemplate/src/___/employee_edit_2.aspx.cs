/*
 * Employee edit page class that holds the server-side references to its form controls: text boxes
 * and drop-down lists for the employee's data, a submit button, a result row, a hint and a
 * validation summary. Page_Load and the submit button's click handler are declared but do nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;

using PRINENOR.Modules.DevTemplate.Core.Model;
using PRINENOR.Modules.DevTemplate.Core.Business;

namespace PRINENOR.Modules.DevTemplate.表单页
{
	/// <summary>
	/// 1(3),编辑页面，使用内容验证控件示范
	/// 测试：新建模式下（成功提交／保存新纪录，验证功能），提交不成功时保留界面数据（新记录需要文本框不清空）
	///       编辑模式下保存不被报错
	///       onfocus和onblur事件的使用 
	/// </summary>
	public class employee_edit : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// The table row and literal are where a result message would go.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
		protected System.Web.UI.WebControls.Literal litEditResult;
		protected PRINENOR.Controls.TextBox txtTitle;
		protected System.Web.UI.WebControls.DropDownList ddlSex;
		protected PRINENOR.Controls.TextBox txtAge;
		protected PRINENOR.Controls.TextBox txtBirthDate;
		protected PRINENOR.Controls.TextBox txtSalary;
		protected PRINENOR.Controls.TextBox txtAddress;
		protected PRINENOR.Controls.TextBox txtMobile;
		protected PRINENOR.Controls.TextBox txtPhone;
		protected PRINENOR.Controls.TextBox txtEmail;
		protected System.Web.UI.WebControls.DropDownList ddlDepartments;
		/// <summary>
		/// This is a plain ASP.NET TextBox, while the other input boxes are
		/// PRINENOR.Controls.TextBox.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtUserName;
		protected PRINENOR.Controls.TextBox txtRemark;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.Label lblResult;
		protected PRINENOR.Controls.Hint Hint1;
		protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected void btnSubmit_Click(object sender, System.EventArgs e)
		{
		}
		
	}
}

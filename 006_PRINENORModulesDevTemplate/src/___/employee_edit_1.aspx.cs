/*
 * Moves the cursor from one text box to the next when Enter is pressed in the age or birth-date
 * box. Page_Load attaches client-side onkeydown handlers to these boxes on every request.
 */
using System;
using PRINENOR.Modules.DevTemplate.Core.Business;

namespace PRINENOR.Modules.DevTemplate.表单页
{
	/// <summary>
	/// 页码:1(3),编辑页面，使用内容验证控件示范
	/// 测试：新建模式下（成功提交／保存新纪录，验证功能），提交不成功时保留界面数据（新记录需要文本框不清空）
	///       编辑模式下保存不被报错
	///       onfocus和onblur事件的使用
	/// </summary>
	public class employee_edit_1 : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected PRINENOR.Controls.TextBox txtName;
		protected PRINENOR.Controls.TextBox txtAge;
		protected PRINENOR.Controls.TextBox txtBornDate;
		protected PRINENOR.Controls.TextBox TextBox2;
		protected PRINENOR.Controls.TextBox TextBox4;
		protected PRINENOR.Controls.TextBox TextBox3;
		protected PRINENOR.Controls.TextBox TextBox5;
		protected PRINENOR.Controls.TextBox TextBox1;
		protected PRINENOR.Controls.TextBox txtEmail;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected PRINENOR.Controls.Hint Hint1;
		protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

		/// <summary>
		/// Enter (key code 13) in the age box moves focus to the birth-date box, and Enter there
		/// moves it to the e-mail box. The handlers look the elements up by id, so they only work
		/// while those controls render with exactly these client ids.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 示范前一文本框输入完按回车后使后面一个文本框获得焦点
			///enter事件
			///对手机用户输入方便

			txtAge.Attributes.Add("onkeydown","if(event.keyCode==13) {document.getElementById('txtBornDate').focus();return false;}");
			// Returning false cancels the key press, so Enter moves the focus instead of
			// submitting the form.
			txtBornDate.Attributes.Add("onkeydown","if(event.keyCode==13) {document.getElementById('txtEmail').focus();return false;}");
		}
	}
}

namespace PRINENOR.Modules.DevTemplate.表单页
{
    public partial class employee_edit_ajax1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected global::System.Web.UI.WebControls.Literal litEditResult;
        protected global::PRINENOR.Controls.TextBox txtName;
        protected global::System.Web.UI.WebControls.DropDownList ddlSex;
        protected global::PRINENOR.Controls.TextBox txtAge;
        protected global::PRINENOR.Controls.TextBox txtBirthDate;
        protected global::PRINENOR.Controls.TextBox txtSalary;
        protected global::PRINENOR.Controls.TextBox txtAddress;
        protected global::PRINENOR.Controls.TextBox txtMobile;
        protected global::PRINENOR.Controls.TextBox txtPhone;
        protected global::PRINENOR.Controls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartments;
        protected global::System.Web.UI.WebControls.TextBox txtContactMan;
        protected global::System.Web.UI.WebControls.HiddenField txtContactMan_hiddenValue;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}

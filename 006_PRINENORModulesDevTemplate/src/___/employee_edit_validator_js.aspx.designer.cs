namespace PRINENOR.Modules.DevTemplate.表单页
{
    public partial class employee_edit_validator_js
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;

        protected global::System.Web.UI.WebControls.Literal litEditResult;

        protected global::VA.Controls.TextBox txtName;

        protected global::System.Web.UI.WebControls.DropDownList ddlSex;

        protected global::VA.Controls.TextBox txtAge;

        protected global::VA.Controls.TextBox txtBirthDate;

        protected global::VA.Controls.TextBox txtSalary;

        protected global::VA.Controls.TextBox txtAddress;

        protected global::VA.Controls.TextBox txtMobile;

        protected global::VA.Controls.TextBox txtPhone;

        protected global::VA.Controls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.DropDownList ddlDepartments;

        protected global::System.Web.UI.WebControls.TextBox txtContactMan;

        protected global::System.Web.UI.WebControls.HiddenField txtContactMan_hiddenValue;

        protected global::VA.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.WebControls.Label lblResult;

        protected global::VA.Controls.SmartDropDownList SmartDropDownList1;
    }
}

namespace Evvilio.CN.SysMembership.Web
{
    public partial class RoleEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Evvilio.CN.SysMembership.Components.Controls.CurrLocation CurrLocation1;
        protected global::System.Web.UI.WebControls.Label lblOperation;
        protected global::System.Web.UI.WebControls.TextBox txtRoleName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvRoleName;
        protected global::System.Web.UI.WebControls.TextBox txtRoleDesc;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Label lblResult;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary2;
    }
}

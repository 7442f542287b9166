namespace Evvilio.CN.SysMembership.Web
{
    public partial class ThemeConfig
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Evvilio.CN.SysMembership.Components.Controls.CurrLocation CurrLocation1;
        protected global::System.Web.UI.WebControls.TextBox txtMainTextColor;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvRoleName;
        protected global::System.Web.UI.WebControls.TextBox txtCommentTextColor;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.WebControls.TextBox txtMainBorderColor;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtMainBgColor;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.Label lblResult;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary2;
    }
}

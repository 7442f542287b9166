namespace Evvilio.CN.SysMembership.Web
{
    public partial class UserEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.WebControls.Literal Literal1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Evvilio.CN.SysMembership.Components.Controls.CurrLocation CurrLocation1;

        protected global::System.Web.UI.WebControls.Label lblOperation;

        protected global::System.Web.UI.WebControls.DropDownList ddlShops;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmployees;

        protected global::System.Web.UI.WebControls.TextBox txtUserID;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvUserID;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.CheckBoxList cklRoles;

        protected global::System.Web.UI.WebControls.RadioButtonList rblShopPriv;

        protected global::System.Web.UI.WebControls.CheckBoxList ckblShops;

        protected global::System.Web.UI.WebControls.RadioButtonList rbnUserState;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.WebControls.Label lblResult;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}

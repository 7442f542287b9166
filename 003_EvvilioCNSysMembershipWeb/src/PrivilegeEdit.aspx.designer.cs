namespace Evvilio.CN.SysMembership.Web
{
    public partial class PrivilegeEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Evvilio.CN.SysMembership.Components.Controls.CurrLocation CurrLocation1;
        protected global::System.Web.UI.WebControls.Label lblOperation;
        protected global::System.Web.UI.WebControls.Label lblSysModule;
        protected global::System.Web.UI.WebControls.Label lblActType;
        protected global::System.Web.UI.WebControls.DropDownList ddlPrivilegeList;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtPrivilegeName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPrivilegeNamee;
        protected global::System.Web.UI.WebControls.TextBox txtPrivilegeDesc;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trSetDefaultPage;
        protected global::System.Web.UI.WebControls.TextBox txtDefaultPageURL;
        protected global::System.Web.UI.WebControls.DropDownList ddlTarget;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr1;
        protected global::System.Web.UI.WebControls.TextBox txtIcon;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr2;
        protected global::System.Web.UI.WebControls.TextBox txtGroupNum;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr3;
        protected global::System.Web.UI.WebControls.DropDownList ddlState;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr4;
        protected global::System.Web.UI.WebControls.DropDownList ddlPrivType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trOprOption;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnOprOption;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Label lblResult;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}

namespace Evvilio.CN.SysMembership.Web
{
    public partial class GrantPrivileges
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.WebControls.Literal Literal1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Evvilio.CN.SysMembership.Components.Controls.CurrLocation CurrLocation1;
        protected global::System.Web.UI.WebControls.Label lblOperation;
        protected global::System.Web.UI.WebControls.Label lblRoleName;
        protected global::System.Web.UI.WebControls.Label lblRoleDesc;
        protected global::System.Web.UI.WebControls.Label lblModuleInfo;
        protected global::System.Web.UI.WebControls.Repeater rpModules;
        protected global::System.Web.UI.WebControls.Label lblNote_Module;
        protected global::System.Web.UI.WebControls.Label lblNote;
        protected global::System.Web.UI.WebControls.TreeView TreeView1;
        protected global::System.Web.UI.WebControls.CheckBox ckbDataPriv;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Label lblResult;
    }
}

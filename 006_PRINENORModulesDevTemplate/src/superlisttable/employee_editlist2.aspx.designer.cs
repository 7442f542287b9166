namespace PRINENOR.Modules.DevTemplate.superlisttable
{
    public partial class employee_editlist2
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.LinkButton lbnDelete;
        protected global::System.Web.UI.WebControls.LinkButton lbnSetStatus;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpmloyeeStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchType;
        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
        protected global::System.Web.UI.WebControls.Label lblHidden;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
    }
}

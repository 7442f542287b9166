namespace Evvilio.CN.SysMembership.Web
{
    public partial class RoleEditList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Evvilio.CN.SysMembership.Components.Controls.CurrLocation CurrLocation1;

        protected global::System.Web.UI.WebControls.Repeater rpRoles;

        protected global::System.Web.UI.WebControls.Label lblHidden;

        protected global::System.Web.UI.HtmlControls.HtmlTable pagerBar;

        protected global::System.Web.UI.WebControls.Label lblPageInfo;

        protected global::System.Web.UI.WebControls.LinkButton lbnFirst;

        protected global::System.Web.UI.WebControls.LinkButton lbnPrev;

        protected global::System.Web.UI.WebControls.LinkButton lbnNext;

        protected global::System.Web.UI.WebControls.LinkButton lbnLast;
    }
}

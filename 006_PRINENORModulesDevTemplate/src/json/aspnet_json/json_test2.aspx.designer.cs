namespace PRINENOR.Modules.DevTemplate.json.aspnet_json
{
    public partial class json_test2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button Button3;

        protected global::System.Web.UI.WebControls.Button Button4;

        protected global::System.Web.UI.WebControls.Button Button5;

        protected global::System.Web.UI.WebControls.Button Button6;

        protected global::System.Web.UI.WebControls.Button Button7;

        protected global::System.Web.UI.WebControls.Button Button8;

        protected global::System.Web.UI.WebControls.Button Button9;
    }
}

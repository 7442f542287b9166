namespace PRINENOR.Modules.DevTemplate.json.aspnet_json
{
    public partial class json_test1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::System.Web.UI.WebControls.Button Button2;

        protected global::System.Web.UI.WebControls.Button Button3;
    }
}

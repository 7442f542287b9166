namespace PRINENOR.Modules.DevTemplate.json
{
    public partial class get_employees
    {
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}

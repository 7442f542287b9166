using System.Web.UI.WebControls;

namespace Evvilio.CN.SysMembership.Components.Controls
{
    /// <summary>
    /// A DataGrid whose postback survives Mono: Mono's DataGrid saves its ControlStyle in the ninth
    /// piece of its view state but reads that piece back as a list of columns, so a page that sets a
    /// style (ModuleEdit and CommonPagesEdit set BorderColor on every request) fails on its next
    /// postback. The style piece is left out; those pages set it again on each request.
    /// </summary>
    public class StateSafeDataGrid : DataGrid
    {
        protected override object SaveViewState()
        {
            object[] state = base.SaveViewState() as object[];
            if (state != null && state.Length > 9)
            {
                state[9] = null;
            }
            return state;
        }
    }
}

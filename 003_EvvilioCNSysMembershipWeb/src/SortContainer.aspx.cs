/*
 * Holds no server-side logic: Page_Load is empty, and the class only declares the Head1 and
 * Literal1 controls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evvilio.CN.SysMembership.WebComponents;
using Evvilio.CN.SysMembership.Components.Model;

namespace Evvilio.CN.SysMembership.Web
{
    public class SortContainer : BasePage
    {
        protected HtmlHead Head1;
        protected Literal Literal1;

        private void Page_Load(object sender, EventArgs e)
        {

        }
    }
}

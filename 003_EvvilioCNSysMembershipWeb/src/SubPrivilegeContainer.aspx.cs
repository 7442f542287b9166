/*
 * A page whose Load handler is empty, so everything it shows comes from its markup and its Head1
 * and Literal1 controls.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.WebComponents;

namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    /// SubPrivilegeContainer 的摘要说明。
    /// </summary>
    public class SubPrivilegeContainer : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.WebControls.Literal Literal1;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}

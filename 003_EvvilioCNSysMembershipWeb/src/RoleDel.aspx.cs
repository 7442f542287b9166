/*
 * Deletes the role given by the RoleID query parameter through Role.DeleteRole. A successful
 * delete redirects to RoleEditList.aspx with the same Page value. A failure alerts with the error
 * text DeleteRole returns, or with a bare failure message when that text is empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Utils;
using System.Data.SqlClient;
using Evvilio.CN.SysMembership.Components.Controls;
using Evvilio.CN.SysMembership.WebComponents;

namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    /// 删除角色
    /// </summary>
    public partial class RoleDel : BasePage
    {
        int roleID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region Get RoleID
            try
            {
                roleID = int.Parse(Request.QueryString["RoleID"]);
            }
            catch
            {
                // A missing or non-numeric RoleID becomes -1 and is still passed to
                // Role.DeleteRole, which decides the outcome.
                roleID = -1;
            }
            #endregion

            // The list posts to this page; a plain GET deletes nothing.
            if (Request.HttpMethod != "POST")
            {
                JsHelper.Alert_Back("请从角色列表删除！");
                Response.End();
            }

            // 删除
            try
            {
                string errorInfo = string.Empty;
                if (!Role.DeleteRole(roleID, ref errorInfo))
                {
                    if (!string.IsNullOrEmpty(errorInfo))
                    {
                        JsHelper.Alert_Back("删除失败！" + errorInfo);
                    }
                    else
                    {
                        JsHelper.Alert_Back("删除失败！");
                    }
                }
                else
                {
                    // Forwarding Page returns the user to the list page they came from;
                    // endResponse false lets the request finish instead of aborting the thread.
                    Response.Redirect("RoleEditList.aspx?Page=" + Request.QueryString["Page"], false);
                }
            }
            catch
            {
                JsHelper.Alert_Back("删除失败！");
            }
        }
    }
}

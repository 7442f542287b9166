/*
 * Deletes the operator named by the UserID query value, then returns to the list. Only POST
 * requests are acted on; any other method, or an empty UserID, ends the response after an alert.
 * DeleteUser reports failure through its return value and a ref message, and the message is added
 * to the alert when it is not empty. On success the browser goes back to UserEditList.aspx with
 * the incoming Page value.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Model;
using Evvilio.CN.SysMembership.Components.Utils;

namespace Evvilio.CN.SysMembership.Web
{
    public partial class UserDel : WebComponents.BasePage
    {
        private string userID;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The UserID to delete comes from the query string; the list posts to this page, and a
            // plain GET deletes nothing.
            userID = Request.QueryString["UserID"];

            if (Request.HttpMethod != "POST")
            {
                JsHelper.Alert_Back("请从操作员列表删除！");
                Response.End();
            }

            if (string.IsNullOrEmpty(userID))
            {
                JsHelper.Alert_Back("参数[UserID]的值无效！");
                Response.End();
            }

            try
            {
                string msg = string.Empty;
                if (!Components.User.DeleteUser(userID, ref msg))
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        JsHelper.Alert_Back("删除失败！" + msg);
                    }
                    else
                    {
                        JsHelper.Alert_Back("删除失败！");
                    }
                }
                else
                {
                    // Passing false keeps Redirect from ending the response. That way no
                    // ThreadAbortException is thrown inside the try and caught as a failed delete.
                    Response.Redirect("UserEditList.aspx?Page=" + Request.QueryString["Page"], false);
                }
            }
            catch
            {
                JsHelper.Alert_Back("删除失败！");
            }

        }
    }
}

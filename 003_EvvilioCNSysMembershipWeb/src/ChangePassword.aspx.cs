/*
 * Resets an operator's password, for the account whose UserID comes from the query string. The
 * first load checks that the account exists and is not the "administrator" account, then shows the
 * ID read-only. The submit handler runs the same check again, because it runs on a separate
 * postback. It then compares the two entries and passes the new password to
 * Components.User.ChangePassword, showing that call's ref message if it fails. Cancel goes back to
 * UserEditList.aspx.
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
    public partial class ChangePassword : WebComponents.BasePage
    {
        /// <summary>
        /// Read from the query string in Page_Load on every request, postbacks included.
        /// btnSubmit_Click runs after Page_Load, so it sees the same ID.
        /// </summary>
        private string userID;

        protected void Page_Load(object sender, EventArgs e)
        {
            userID = Request.QueryString["UserID"];

            if (!Page.IsPostBack)
            {
                UserInfo userInfo = Components.User.GetUserInfo(userID);
                if (string.IsNullOrEmpty(userInfo.UserID) || userInfo.UserID == "administrator")
                {
                    JsHelper.Alert_Back("该用户不存在或已经删除!");
                    Response.End();
                }

                txtUserID.Text = userID;
                txtUserID.ReadOnly = true;
            }
        }

        public void btnSubmit_Click(object sender, EventArgs e)
        {
            UserInfo userInfo = Components.User.GetUserInfo(userID);
            if (userInfo == null || string.IsNullOrEmpty(userInfo.UserID) || userInfo.UserID == "administrator")
            {
                JsHelper.Alert(Page, "该用户不存在或已经删除!");
                return;
            }

            string newPassword = txtNewPassword.Text.Trim();
            string reNewPassword = txtReNewPassword.Text.Trim();
            // Both entries are trimmed first, so "abc " matches "abc". An empty new password skips
            // this comparison.
            if (newPassword.Length > 0 && newPassword != reNewPassword)
            {
                JsHelper.Alert(Page,"两次输入的密码不一致!");
                return;
            }

            try
            {
                string msg = string.Empty;
                if(Components.User.ChangePassword(userID, newPassword, ref msg))
                {
                    JsHelper.Alert(Page, "密码修改成功！");
                }
                else
                {
                    JsHelper.Alert(Page, "密码修改失败：" + msg);
                }
            }
            catch
            {
                JsHelper.Alert(Page, "密码修改失败！");
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("UserEditList.aspx");
        }


    }
}

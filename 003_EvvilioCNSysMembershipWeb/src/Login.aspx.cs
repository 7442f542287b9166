/*
 * Signs a user in from the login form: both fields must be non-empty after trimming, the password
 * must match and the account state must be Normal. Passport then saves the authentication and the
 * browser is redirected.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    /// 登录窗体类：BasePage 把未登录的访问者送到这里
    /// </summary>
    public class Login : Page
    {
        protected TextBox txtUserID;
        protected TextBox txtPassword;
        protected Button btnLogin;
        protected Label lblMessage;

        public void btnLogin_Click(object sender, EventArgs e)
        {
            string userID = txtUserID.Text.Trim();
            string password = txtPassword.Text.Trim();
            if (userID.Length == 0 || password.Length == 0)
            {
                lblMessage.Text = "请输入用户名和密码！";
                return;
            }
            if (!API.User.CheckUserIDAndPassword(userID, password))
            {
                lblMessage.Text = "用户名或密码错误！";
                return;
            }
            // Only a user in state 正常 signs in; 冻结 and 已关闭 are refused.
            string userState;
            API.User.GetUserState(userID, out userState);
            // The state comes back as a string, so Normal's int value is turned into text for the
            // comparison.
            if (userState != ((int)Components.User.UserAccountState.Normal).ToString())
            {
                lblMessage.Text = "该用户已被冻结或关闭，不能登录！";
                return;
            }
            API.Passport.SaveAuthInfo(userID);

            string returnUrl = Request.QueryString["ReturnUrl"];
            // Only a local path is accepted: it must start with one slash and not two, since a
            // browser reads "//host/..." as another site. Anything else goes to the user list.
            if (String.IsNullOrEmpty(returnUrl) || !returnUrl.StartsWith("/") || returnUrl.StartsWith("//"))
                returnUrl = "~/UserEditList.aspx";
            // Passing false lets the request finish normally instead of aborting the thread.
            Response.Redirect(returnUrl, false);
        }
    }
}

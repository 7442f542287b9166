using System;
using System.Web.UI;

namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    /// 退出登录：清除认证信息后回到登录页
    /// </summary>
    public class Logout : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The cookie holds the sign-in; the session holds the roles that button privileges read.
            API.Passport.Logout();
            API.Passport.Logout(API.Passport.AuthType.Session);
            Response.Redirect("~/Login.aspx", false);
        }
    }
}

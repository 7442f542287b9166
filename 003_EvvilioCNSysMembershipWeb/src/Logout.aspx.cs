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
            API.Passport.Logout();
            Response.Redirect("~/Login.aspx", false);
        }
    }
}

/*
 * Drives the running site through Site, which follows no redirects, so each test reads the
 * redirect target in Location to see where signing in and out sends the visitor.
 */
using System.Net;
using Xunit;

namespace Security.Tests
{
    public class SignInTests
    {
        [Fact]
        public void AnAdminPageSendsAVisitorToSignInAndBackAfterIt()
        {
            var site = new Site();
            site.Get("/UserEditList.aspx");
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.StartsWith("/Login.aspx?ReturnUrl=%2fUserEditList.aspx", site.Location);

            // Clearing Html makes Post fetch the sign-in page first, so the form carries that
            // page's hidden WebForms fields, not the redirect body.
            site.Html = null;
            // Posting to the address holding ReturnUrl is what sends a successful sign-in back to
            // the admin page.
            site.Post(site.Location, "txtUserID", "administrator", "txtPassword", "admin@123", "btnLogin", "登录");
            Assert.Equal("/UserEditList.aspx", site.Location);
            site.Get("/UserEditList.aspx");
            Assert.Equal(HttpStatusCode.OK, site.Status);
        }

        [Fact]
        public void SigningOutSendsTheNextAdminPageToSignIn()
        {
            var site = new Site().SignIn();
            site.Get("/Logout.aspx");
            Assert.Equal("/Login.aspx", site.Location);
            site.Get("/UserEditList.aspx");
            Assert.StartsWith("/Login.aspx?ReturnUrl=", site.Location);
        }

        /// <summary>
        /// A rejected sign-in answers 200 with the message on the page instead of redirecting.
        /// </summary>
        [Theory]
        [InlineData("administrator", "wrong", "用户名或密码错误！")]
        [InlineData("administrator", "", "请输入用户名和密码！")]
        public void AWrongOrEmptyPasswordStaysOnTheSignInPage(string userID, string password, string message)
        {
            var site = new Site().SignIn(userID, password);
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Contains(message, site.Html);
        }
    }
}

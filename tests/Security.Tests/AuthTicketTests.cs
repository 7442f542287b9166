/*
 * Checks that SecurityHelper.Decrypt undoes SecurityHelper.Encrypt on a sign-in ticket string, and
 * that the encrypted cookie text differs from the ticket, so the ticket reads back unchanged.
 */
using Evvilio.CN.SysMembership.Components.Utils;
using Xunit;

namespace Security.Tests
{
    public class AuthTicketTests
    {
        [Fact]
        public void SignInTicketSurvivesTheCookieRoundTrip()
        {
            // The sign-in cookie holds "user|employee|roles|ip|time", DES-encrypted.
            string ticket = "administrator|0001|administrators|127.0.0.1|2026-12-24 10:00";
            string cookie = SecurityHelper.Encrypt(ticket);
            Assert.NotEqual(ticket, cookie);
            Assert.Equal(ticket, SecurityHelper.Decrypt(cookie));
        }
    }
}

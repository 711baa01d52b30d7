using NorleZo.SecureTower.SecurityCenterServerAPI;
using Xunit;

namespace NorleZo.SecureTower.Tests
{
    public class SecurityCenterServerAPITests
    {
        // The rule list writes the e-mail settings back to the server only when the edited ones
        // differ from what the server holds.
        [Fact]
        public void EMailSettingsDifferOnlyWhenAValueDiffers()
        {
            var onServer = new EMailNotifierSettings { SMTPServer = "mail.example.com", EMailFrom = "alerts@example.com" };
            var edited = new EMailNotifierSettings { SMTPServer = "mail.example.com", EMailFrom = "alerts@example.com" };

            Assert.False(edited != onServer);
            edited.IsSSL = true;
            Assert.True(edited != onServer);
        }
    }
}

/*
 * Checks login navigation. Logging in opens the main screen, and back from it leaves no activity.
 * The two sign-in links each open their screen, and up returns to login.
 */
using Xunit;

namespace DrateRix.Tests
{
    public class LogInTests : DeviceTest
    {
        [Fact]
        public void LogInOpensTheMainScreenAndLeavesTheBackStack()
        {
            Play("tap loginButtonLog");
            Assert.Equal("MainActivity", Device.Top.GetType().Name);
            Play("back");
            Assert.Null(Device.Top);
        }

        [Theory]
        [InlineData("forgetPassword", "ForgotPassword")]
        [InlineData("createAccount", "Register")]
        public void SignInTextsOpenTheirScreenAndUpReturns(string text, string screen)
        {
            Assert.Equal("LogIn", Device.Top.GetType().Name);
            Play("tap " + text);
            Assert.Equal(screen, Device.Top.GetType().Name);
            Play("up");
            Assert.Equal("LogIn", Device.Top.GetType().Name);
        }
    }
}

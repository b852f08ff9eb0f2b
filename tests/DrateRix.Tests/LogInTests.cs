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
    }
}

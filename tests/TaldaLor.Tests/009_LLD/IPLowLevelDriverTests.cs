/*
 * Checks that an IPLowLevelDriver which is initialized but never opened reports failure for
 * sending and closing instead of throwing.
 */
using TaldaLor.Interface.Driver;
using Xunit;

namespace TaldaLor.IP.LLD.Tests
{
    public class IPLowLevelDriverTests
    {
        [Fact]
        public void BeforeOpenConnectionSendAndCloseFailCleanly()
        {
            using var driver = new IPLowLevelDriver();
            driver.Initialize();

            Assert.False(driver.SendTelegram(new Telegram()).Success);
            Assert.False(driver.CloseConnection().Success);
        }
    }
}

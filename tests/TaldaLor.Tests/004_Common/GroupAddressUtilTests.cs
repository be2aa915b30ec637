/*
 * Checks that GroupAddressUtil converts between group address text and two bytes in the three-,
 * two- and one-level styles, and that it rejects level 0 and level 10.
 */
using System;
using TaldaLor.Common.GroupAddress;
using Xunit;

namespace TaldaLor.Common.Tests
{
    public class GroupAddressUtilTests
    {
        [Theory]
        [InlineData("1/2/5", 3)]
        [InlineData("1/517", 2)]
        [InlineData("2565", 1)]
        public void TextToBytesAndBack(string text, int level)
        {
            // All three texts stand for 0x0A 0x05, that is main 1, middle 2 and sub 5. In
            // two-level style 517 is 2 × 256 + 5, and in one-level style 2565 is 0x0A05.
            Assert.Equal(new byte[] { 0x0A, 0x05 }, GroupAddressUtil.GetGroupAddress(text));
            Assert.Equal(text, GroupAddressUtil.ConvertGroupAddress(text, level));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(10)]
        public void LevelOutOfRangeThrows(int level)
        {
            Assert.Throws<ArgumentException>(() => GroupAddressUtil.GroupAddressToString(new byte[] { 0x0A, 0x05 }, level));
        }
    }
}

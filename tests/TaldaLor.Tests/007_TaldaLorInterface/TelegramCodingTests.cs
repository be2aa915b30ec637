/*
 * Encodes telegrams with TelegramHandler and with the cEMI path into fixed KNX byte sequences,
 * then decodes them back, field by field, into an equal Telegram. Further tests cover individual
 * addresses, the KNX 2-byte float, mask versions, a property write request and the default
 * DriverResult.
 */
using System.Collections.Concurrent;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using Xunit;

namespace TaldaLor.Interface.Tests
{
    public class TelegramCodingTests
    {
        // GroupValueWrite of 1 from 1.1.5 to 1/2/3, standard frame, low priority.
        private static Telegram GroupValueWrite() => new Telegram
        {
            FrameType = TelegramFrameType.Standard,
            Repeat = Repeat.NoRepetition,
            Priority = Priority.Low,
            SourceAddress = IndividualAddress.Parse("1.1.5"),
            DestinationAddress = new byte[] { 0x0A, 0x03 },
            DestinationAddressType = DestinationAddressType.GroupAddress,
            RoutingCounter = 6,
            PayloadLength = 1,
            TelegramCommunicationType = TelegramCommunicationType.UnnumberedDataPacket,
            TelegramCommandType = TelegramCommandType.GroupValueWrite,
            Payload = new byte[] { 0x01 }
        };

        /// <summary>
        /// RoutingCounter is compared, but PayloadLength and TelegramCommunicationType are not.
        /// </summary>
        private static void AssertSameTelegram(Telegram expected, Telegram actual)
        {
            Assert.NotNull(actual);
            Assert.Equal(expected.FrameType, actual.FrameType);
            Assert.Equal(expected.Repeat, actual.Repeat);
            Assert.Equal(expected.Priority, actual.Priority);
            Assert.Equal(expected.SourceAddress, actual.SourceAddress);
            Assert.Equal(expected.DestinationAddress, actual.DestinationAddress);
            Assert.Equal(expected.DestinationAddressType, actual.DestinationAddressType);
            Assert.Equal(expected.RoutingCounter, actual.RoutingCounter);
            Assert.Equal(expected.TelegramCommandType, actual.TelegramCommandType);
            Assert.Equal(expected.Payload, actual.Payload);
        }

        [Fact]
        public void GroupValueWriteToTp1BytesAndBack()
        {
            var telegram = GroupValueWrite();

            var bytes = TelegramHandler.EncodeTelegram(telegram, true);

            // 0xBC marks a standard frame with no repetition and low priority. 0x3E is the
            // checksum: the XOR of the eight bytes before it is 0xC1, and its inverse is 0x3E.
            Assert.Equal(new byte[] { 0xBC, 0x11, 0x05, 0x0A, 0x03, 0xE1, 0x00, 0x81, 0x3E }, bytes);
            var queue = new ConcurrentQueue<byte>(bytes);
            AssertSameTelegram(telegram, TelegramHandler.DecodeTelegram(queue));
            // An empty queue after decoding shows that the decoder consumes all nine bytes,
            // checksum included, and no more.
            Assert.True(queue.IsEmpty);
        }

        [Fact]
        public void GroupValueWriteToCEmiLDataAndBack()
        {
            var telegram = GroupValueWrite();

            var bytes = telegram.EncodeToCEmi();

            // 0x11 is the L_Data.req message code and 0x00 an empty additional-info length. 0xBC
            // and 0xE0 are the two control fields, with 0xE0 marking a group destination and hop
            // count 6. 0x01 is the data length ahead of 0x00 0x81.
            Assert.Equal(new byte[] { 0x11, 0x00, 0xBC, 0xE0, 0x11, 0x05, 0x0A, 0x03, 0x01, 0x00, 0x81 }, bytes);
            AssertSameTelegram(telegram, CEmiTelegramHandler.LDataServiceToTelegram(LDataService.Decode(bytes)));
        }

        [Fact]
        public void IndividualAddressTextToBytesAndBack()
        {
            var bytes = IndividualAddress.Parse("15.1.255").EncodeAddress();

            Assert.Equal(new byte[] { 0xF1, 0xFF }, bytes);
            Assert.Equal("15.1.255", IndividualAddress.Parse(bytes).ToString());
        }

        [Theory]
        [InlineData(21.5, 0x0C, 0x33)]
        [InlineData(-30.0, 0x8A, 0x24)]
        public void Knx2ByteFloatEncodeAndDecode(double value, byte high, byte low)
        {
            // The value is 0.01 × M × 2^E, with M held in 11 bits. 21.5 gives 2150, too large for
            // M, so E = 1 and M = 1075 = 0x433, which encodes as 0x0C33. -30.0 gives M = -1500
            // with E = 1, stored as 0x224 in two's complement with the sign bit set, which gives
            // 0x8A24.
            var bytes = value.EncodeF16();

            Assert.Equal(new[] { high, low }, bytes);
            // The decoded value is compared to six decimal places.
            Assert.Equal(value, bytes.DecodeF16(), 6);
        }

        [Fact]
        public void MaskVersionKeepsBothBytes()
        {
            // Both bytes of the mask version code come out in order, high byte first.
            Assert.Equal(new byte[] { 0x07, 0xB0 }, CEmiTelegramHandler.EncodeMaskVersion(CEmiMaskVersion.MaskVersion_07B0));
        }

        [Fact]
        public void PropertyWriteRequestEncodeAndDecode()
        {
            // 0x1A5 does not fit in one byte, so the round trip checks that the start index keeps
            // all its bits.
            var bytes = new Interface.Driver.CEmi.Message.CEmiPropertyWriteRequest(CEmiObjectType.InterfaceObject, 1, 52, 1, 0x1A5, new byte[] { 0x11, 0x05 }).Encode();
            var decoded = Interface.Driver.CEmi.Message.CEmiPropertyWriteRequest.Decode(bytes);
            Assert.Equal((CEmiObjectType.InterfaceObject, (byte)1, (byte)52, 1, 0x1A5), (decoded.ObjectType, decoded.ObjectInstance, decoded.PropertyId, decoded.NumberOfElements, decoded.StartIndex));
            Assert.Equal(new byte[] { 0x11, 0x05 }, decoded.Data);
        }

        [Fact]
        public void DefaultDriverResultIsSuccess()
        {
            Assert.True(new DriverResult().Success);
        }
    }
}

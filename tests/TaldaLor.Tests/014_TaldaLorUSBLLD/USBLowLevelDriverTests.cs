/*
 * Runs USBLowLevelDriver's EMI1 exchange against an in-memory USB device whose memory is loaded
 * with a BCU 1 image. xUnit creates a new instance for each test, so every test gets its own
 * device and a driver already opened by the constructor, and Dispose releases the driver
 * afterwards. Driver messages are collected in a blocking collection, and Next scans it for the
 * first message of the wanted type. The tests cover the opening exchange, sending and receiving
 * telegrams, bus power, writing the individual address and closing.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using KnxUsbStandIn;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.BCU;
using TaldaLor.Interface.Messages;
using Xunit;

namespace TaldaLor.USB.LLD.Tests
{
    /// <summary>
    /// The EMI1 conversation of USBLowLevelDriver, created as 001 creates it, with the stand-in interface.
    /// </summary>
    public class USBLowLevelDriverTests : IDisposable
    {
        /// <summary>
        /// The driver reads the device memory during OpenConnection, so Load must fill it before
        /// the connection is opened.
        /// </summary>
        private readonly KnxUsbStandInDevice device = new KnxUsbStandInDevice();
        private readonly USBLowLevelDriver driver = new USBLowLevelDriver();
        private readonly BlockingCollection<BaseMessage> messages = new BlockingCollection<BaseMessage>();

        public USBLowLevelDriverTests()
        {
            // A BCU 1 image: mask type 0012, PEI type 1, empty address table, address 15.15.255.
            Load(BcuMemoryMap.MaskType, 0x00, 0x12);
            Load(BcuMemoryMap.PeiType, 0x01);
            Load(BcuMemoryMap.IndividualAddress, 0xFF, 0xFF);
            // The handler is attached before Initialize and OpenConnection, so no message raised
            // while opening is missed.
            driver.MessageEvent += (sender, message) => messages.Add(message);
            driver.Initialize();
            var opened = driver.OpenConnection(device);
            // Passing opened.Message as the assertion message shows the driver's reason if opening
            // fails.
            Assert.True(opened.Success, opened.Message);
        }

        public void Dispose() => driver.Dispose();

        /// <summary>
        /// The map value is used as the byte offset into device memory at which the bytes are
        /// copied.
        /// </summary>
        private void Load(BcuMemoryMap address, params byte[] bytes) => bytes.CopyTo(device.Memory, (int)address);

        /// <summary>
        /// Next discards any message that has a different type or fails match. Each TryTake waits
        /// up to 5 s, so the timeout restarts after every discarded message, and TimeoutException
        /// names the type that never arrived.
        /// </summary>
        private T Next<T>(Func<T, bool> match = null) where T : BaseMessage
        {
            while (messages.TryTake(out var message, 5000))
                if (message is T found && (match == null || match(found)))
                    return found;
            throw new TimeoutException(typeof(T).Name);
        }

        // GroupValueWrite of 1 from 1.1.5 to 1/2/3: BC 11 05 0A 03 E1 00 81 on TP1.
        private static readonly byte[] GroupWriteFrame = { 0xBC, 0x11, 0x05, 0x0A, 0x03, 0xE1, 0x00, 0x81 };

        [Fact]
        public void Open_Emi1InitializationEndsConnectedWithTheDeviceAddress()
        {
            Assert.Equal(ConnectionState.Connected, driver.State);
            // The bytes 0xFF 0xFF loaded in the constructor must be read back as 15.15.255.
            Assert.Equal("15.15.255", Next<PhysicalAddressFromDeviceMessage>().Address.ToString());
            Assert.True(Next<OpenConnectionInitializationFinishedMessage>().Success);
        }

        [Fact]
        public void SendTelegram_DeviceReceivesTheFrameAndTheConfirmIsReported()
        {
            var telegram = TelegramHandler.DecodeTelegram(GroupWriteFrame);

            Assert.True(driver.SendTelegram(telegram).Success);

            // device.Received holds the frames the device took from the driver, and the frame sent
            // must arrive there unchanged.
            Assert.True(device.Received.TryDequeue(out var frame));
            Assert.Equal(GroupWriteFrame, frame);
            // The own send is not raised as received: the next telegram is the one put on the line.
            device.PutOnBus(new byte[] { 0xBC, 0x11, 0x07, 0x0A, 0x03, 0xE1, 0x00, 0x80 });
            Assert.Equal("1.1.7", Next<TelegramMessage>().Telegram.SourceAddress.ToString());
        }

        [Fact]
        public void BusTelegram_ArrivesAsTelegramMessage()
        {
            device.PutOnBus(new byte[] { 0xBC, 0x11, 0x07, 0x0A, 0x03, 0xE1, 0x00, 0x80 });

            var telegram = Next<TelegramMessage>().Telegram;
            Assert.Equal("1.1.7", telegram.SourceAddress.ToString());
            Assert.Equal(new byte[] { 0x0A, 0x03 }, telegram.DestinationAddress);
            Assert.Equal(TelegramCommandType.GroupValueWrite, telegram.TelegramCommandType);
        }

        [Fact]
        public void BusPower_IsReportedAsConnectionState()
        {
            // The match skips any earlier connection-state message until one reports PlugIn.
            device.SetBusPower(true);

            var state = Next<ConnectionStateMessage>(m => m.KNXCableState == KNXCableState.PlugIn);
            Assert.Equal(ConnectionState.Connected, state.State);
        }

        [Fact]
        public void SetPhysicalAddress_WritesTheAddressAndReportsIt()
        {
            Assert.True(driver.SetPhysicalAddress(IndividualAddress.Parse("1.1.9")).Success);

            var response = Next<SetPhysicalAddressResponseMessage>();
            Assert.True(response.Success);
            Assert.Equal("1.1.9", response.Address.ToString());
            // The new address 1.1.9 must appear as the bytes 0x11 0x09 at the individual-address
            // offset, the same layout as 0xFF 0xFF for 15.15.255.
            Assert.Equal(new byte[] { 0x11, 0x09 }, device.Memory.Skip((int)BcuMemoryMap.IndividualAddress).Take(2));
        }

        [Fact]
        public void CloseConnection_Disconnects()
        {
            Assert.True(driver.CloseConnection().Success);

            Assert.Equal(ConnectionState.Disconnected, driver.State);
            // After closing, the driver must refuse to send.
            Assert.False(driver.SendTelegram(TelegramHandler.DecodeTelegram(GroupWriteFrame)).Success);
        }
    }
}

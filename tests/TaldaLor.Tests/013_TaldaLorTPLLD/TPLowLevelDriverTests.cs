/*
 * Tests the TP low-level driver through FakeConnection, which records every SendData call and lets
 * a test queue received bytes and raise DataReceived. CommandQueue is checked for the bytes each
 * service sends, for turning a received state byte into a DeviceStateMessage, for throwing on
 * telegram bytes before raising any message, and for busmonitor mode blocking services until a
 * reset. IndicationParser is checked for choosing the indication from the command that precedes
 * the bytes, and TPLowLevelDriver for refusing calls while the link is disconnected and for
 * allowing event unsubscription after Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.TP.LLD.Commands;
using TaldaLor.TP.LLD.Connection;
using TaldaLor.TP.LLD.Indications;
using Xunit;

namespace TaldaLor.TP.LLD.Tests
{
    // Stands in for the serial connection, whose real one reads a hidden timeout when built.
    internal sealed class FakeConnection : ISerialConnection
    {
        /// <summary>
        /// Sent is a BlockingCollection so a test can wait, with a timeout, for bytes the queue may
        /// send from another thread.
        /// </summary>
        public readonly BlockingCollection<byte[]> Sent = new BlockingCollection<byte[]>();
        public ConnectionState State { get; set; } = ConnectionState.Connected;
        public KNXCableState KNXCableState { get; set; } = KNXCableState.PlugIn;
        /// <summary>
        /// Data is the receive buffer that the code under test reads after DataReceived is raised.
        /// </summary>
        public ConcurrentQueue<byte> Data { get; } = new ConcurrentQueue<byte>();
        public event EventHandler<BaseMessage> ConnectionStateChanged;
        public event EventHandler DataReceived;
        public DriverResult Connect(SerialPortParameters p0) => new DriverResult();
        public DriverResult SendData(byte[] p0) { Sent.Add(p0); return new DriverResult(); }
        public DriverResult KnxCableStateChanged(bool p0) => new DriverResult();
        /// <summary>
        /// Disconnect changes State, so any code that checks State afterwards sees the link as
        /// closed.
        /// </summary>
        public DriverResult Disconnect(ConnectionStateChangedReason reason) { State = ConnectionState.Disconnected; return new DriverResult(); }
        /// <summary>
        /// All bytes are queued before DataReceived is raised once, and the event is invoked
        /// directly, so a CommandQueue must already be subscribed when Receive is called.
        /// </summary>
        public void Receive(params byte[] bytes) { foreach (var b in bytes) Data.Enqueue(b); DataReceived(this, null); }
        public void Dispose() { }
    }

    public class TPLowLevelDriverTests
    {
        /// <summary>
        /// A new telegram is built on each call, so no test can change one that another test uses.
        /// </summary>
        private static Telegram GroupValueWrite() => new Telegram
        {
            SourceAddress = IndividualAddress.Parse("1.1.5"),
            DestinationAddress = new byte[] { 0x0A, 0x03 },
            DestinationAddressType = DestinationAddressType.GroupAddress,
            PayloadLength = 1,
            TelegramCommandType = TelegramCommandType.GroupValueWrite,
            Payload = new byte[] { 0x01 }
        };

        /// <summary>
        /// The service name selects the call in the switch below; any name not listed there falls
        /// through to SetMaximumRetryCount(3, 2), which is how the "retryCount" row reaches it.
        /// </summary>
        [Theory]
        [InlineData("reset", new byte[] { 0x01 })]
        [InlineData("productId", new byte[] { 0x03 })]
        [InlineData("ackInformation", new byte[] { 0x15 })]
        [InlineData("busy", new byte[] { 0x16 })]
        [InlineData("resetBusy", new byte[] { 0x1A })]
        [InlineData("crc", new byte[] { 0x17 })]
        [InlineData("retryCount", new byte[] { 0xF0, 0x62 })]
        public void EachServiceSendsItsCommandBytes(string service, byte[] expected)
        {
            var connection = new FakeConnection();
            using (var queue = new CommandQueue(connection))
            {
                DriverResult result = service switch
                {
                    "reset" => queue.RequestReset(),
                    "productId" => queue.RequestProductID(),
                    "ackInformation" => queue.SetAckInformation(true, false, true),
                    "busy" => queue.ActivateBusyMode(),
                    "resetBusy" => queue.ResetBusyMode(),
                    "crc" => queue.ActivateCRC(),
                    _ => queue.SetMaximumRetryCount(3, 2),
                };

                Assert.True(result.Success);
                // Only the first array sent is compared, so each service must send its whole
                // command in a single SendData call.
                Assert.True(connection.Sent.TryTake(out var sent, 5000));
                Assert.Equal(expected, sent);
            }
        }

        [Fact]
        public void ReceivedStateByteRaisesDeviceState()
        {
            var connection = new FakeConnection();
            var messages = new List<BaseMessage>();
            using (var queue = new CommandQueue(connection))
            {
                queue.MessageEvent += (s, m) => messages.Add(m);
                // Messages are checked after the using block, so everything the queue raised for
                // this byte before disposal is counted, and exactly one message is expected.
                connection.Receive(0x8F);
            }

            var state = Assert.IsType<DeviceStateMessage>(Assert.Single(messages));
            // Of the five flags, only slave collision and temperature warning are expected to be
            // set.
            Assert.Equal(new[] { true, false, false, false, true },
                new[] { state.SlaveCollision, state.ReceiveError, state.TransmitterError, state.ProtocolError, state.TemperatureWarning });
        }

        [Fact]
        public void ReceivedTelegramStopsAtTheHiddenKeyMaterial()
        {
            var connection = new FakeConnection();
            var messages = new List<BaseMessage>();
            using (var queue = new CommandQueue(connection))
            {
                queue.MessageEvent += (s, m) => messages.Add(m);
                // Read as an empty span, the null KeyMaterial would let these bytes through as device states.
                Assert.Throws<ArgumentNullException>(() => connection.Receive(0xBC, 0x11, 0x07, 0x0A, 0x03, 0xE1, 0x00, 0x80));
            }

            // No message may have been raised for these bytes before Receive threw.
            Assert.Empty(messages);
        }

        /// <summary>
        /// The byte 0x10 gives a DataConfirmIndication after a telegram command but nothing when no
        /// command is given, so the parser's result depends on the command it is given, not only on
        /// the bytes.
        /// </summary>
        [Theory]
        [InlineData("reset", new byte[] { 0x00, 0x12 }, typeof(ResetIndication))]
        [InlineData("telegram", new byte[] { 0xCC }, typeof(AcknowledgeIndication))]
        [InlineData("telegram", new byte[] { 0x10 }, typeof(DataConfirmIndication))]
        [InlineData("productId", new byte[] { 0x11, 0x42 }, typeof(ProductIDIndication))]
        [InlineData(null, new byte[] { 0x10 }, null)]
        public void ParserTakesIndicationAfterItsCommand(string command, byte[] bytes, Type expected)
        {
            BaseCommand cmd = command switch
            {
                "reset" => new ResetCommand(),
                "telegram" => new TelegramCommand(GroupValueWrite()),
                "productId" => new ProductIDCommand(),
                _ => null,
            };

            var indication = IndicationParser.TryParse(cmd, new ConcurrentQueue<byte>(bytes));

            // In the null row TryParse must return null, and indication?.GetType() turns that into
            // a null type to compare with.
            Assert.Equal(expected, indication?.GetType());
            if (indication is DataConfirmIndication confirm)
                Assert.True(confirm.Confirmed);
            if (indication is ProductIDIndication product)
                Assert.Equal(0x42, product.ProductId);
            if (indication is AcknowledgeIndication ack)
                Assert.Equal(AcknowledgeValue.ACK, ack.Value);
        }

        [Fact]
        public void CallsBeforeOpenAreRefused()
        {
            // FakeConnection starts out Connected, so the state is set to Disconnected here to
            // present a closed link to the driver.
            var connection = new FakeConnection { State = ConnectionState.Disconnected };
            using (var driver = new TPLowLevelDriver())
            {
                // The driver and the queue share one connection, so both see the same state.
                driver.Initialize(connection, new CommandQueue(connection));

                Assert.False(driver.SendTelegram(GroupValueWrite()).Success);
                Assert.False(driver.CloseConnection().Success);
            }
        }

        [Fact]
        public void MessageEventOutsideInitializeAndDisposeDoesNotThrow()
        {
            var driver = new TPLowLevelDriver();
            EventHandler<BaseMessage> handler = (s, m) => { };

            // The handler is subscribed before any Initialize and removed after Dispose; neither
            // call may throw.
            driver.MessageEvent += handler;
            driver.Dispose();

            Assert.Null(Record.Exception(() => driver.MessageEvent -= handler));
        }

        [Fact]
        public void BusmonitorModeLocksServicesUntilReset()
        {
            var connection = new FakeConnection();
            using (var queue = new CommandQueue(connection))
            {
                // Once busmonitor mode is active, both sending a telegram and activating CRC must
                // fail.
                Assert.True(queue.ActivateBusmonitorMode().Success);
                Assert.False(queue.SendTelegram(GroupValueWrite()).Success);
                Assert.False(queue.ActivateCRC().Success);

                // The result of the reset is not asserted; only its effect on the calls that
                // follow is checked.
                queue.RequestReset();

                Assert.True(queue.ActivateCRC().Success);
                // A retry count of 8 is refused even after the reset, while 3 was accepted in the
                // service test above.
                Assert.False(queue.SetMaximumRetryCount(8, 0).Success);
            }
        }
    }
}

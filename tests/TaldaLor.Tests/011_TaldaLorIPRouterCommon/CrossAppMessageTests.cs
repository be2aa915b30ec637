/*
 * Checks the framing and parsing used between the router's processes. Each message type is
 * encoded, written as a pipe frame, read back and parsed, and must come back as the same type with
 * the same encoding. Further tests check that a frame read one byte at a time is still returned
 * whole, that reading past the last frame throws EndOfStreamException, and that a damaged or
 * unknown frame parses to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TaldaLor.IP.Router.Common.CrossAppCommunication;
using TaldaLor.IP.Router.Common.CrossAppCommunication.Messages;
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.IP.Router.Connection;
using Xunit;

namespace TaldaLor.IP.Router.Common.Tests
{
    public class CrossAppMessageTests
    {
        public static TheoryData<BaseMessage> Messages()
        {
            // One device object is reused by three message types, so its nested encoding is
            // exercised in each of them.
            var stick = new UsbDevice { Name = "Stick", Path = "/dev/hid0", SerialNumber = "A1", DeviceIndex = 2 };
            return new TheoryData<BaseMessage>
            {
                new StartRouterMessage(), new StopRouterMessage(), new RestartRouterMessage(), new ShowApplicationMessage(),
                new GetKnxConnectionStateMessage(), new GetIpRouterStateMessage(), new GetUsbDevicesMessage(),
                new RequestIPInterfacesMessage(), new GetMulticastAddressRequestMessage(),
                new KnxConnectionStateMessage { ConnectionState = new ConnectionState { State = EConnectionState.Connected, CableState = ECableState.Connected } },
                new IpRouterStateMessage { IsRunning = true },
                new AvailableUsbDevicesMessage { AvailableDevices = new List<UsbDevice> { stick } },
                new TestUsbConnectionMessage { UsbDevice = stick },
                new TestUsbConnectionResponseMessage { UsbDevice = stick, UsbOpenConnectionStatus = UsbOpenConnectionStatus.SerialPortError },
                new UsbAddedMessage { UsbDevice = "_vid_1" }, new UsbRemovedMessage { UsbDevice = "_vid_2" },
                new IPInterfacesMessage { IpInterfaces = new List<IPInterface> { new IPInterface { Name = "eth0", Interface = "127.0.0.1", ConnectionName = "lan" } } },
                new UnhandledExceptionMessage { MessageString = "boom", StackTrace = "at X" },
                new GetMulticastAddressResponseMessage { IpAddresse = "239.1.2.3" },
            };
        }

        [Theory]
        [MemberData(nameof(Messages))]
        public void MessageIsParsedBackFromItsPipeFrame(BaseMessage sent)
        {
            var stream = new MemoryStream();
            // Encoding the parsed message again and comparing strings checks every serialized
            // field without needing equality on the message classes.
            PipeCommunicationProtocol.WriteString(sent.EncodeMessage(), stream);
            // The stream is rewound so that ReadString starts at the beginning of the frame just
            // written.
            stream.Position = 0;

            BaseMessage received = MessageParser.TryParse(PipeCommunicationProtocol.ReadString(stream));

            Assert.IsType(sent.GetType(), received);
            Assert.Equal(sent.EncodeMessage(), received.EncodeMessage());
        }

        // A pipe hands a frame over in pieces; this stream gives one byte per Read.
        private class TrickleStream : MemoryStream
        {
            /// <summary>
            /// Clamping count to 1 makes every Read return at most one byte, so ReadString must
            /// keep reading until it holds the whole frame.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1));
        }

        [Fact]
        public void FrameInPiecesIsReadWholeAndAClosedPipeEndsTheStream()
        {
            var stream = new TrickleStream();
            // The text contains characters outside ASCII, so the test also checks that multi-byte
            // characters survive the round trip.
            PipeCommunicationProtocol.WriteString("Grüße über die Pipe", stream);
            stream.Position = 0;
            Assert.Equal("Grüße über die Pipe", PipeCommunicationProtocol.ReadString(stream));

            // The only frame has been consumed, so the stream is at its end, and ReadString
            // reports this by throwing.
            Assert.Throws<EndOfStreamException>(() => PipeCommunicationProtocol.ReadString(stream));
        }

        /// <summary>
        /// The rows are a bare type name, an unknown type name after the separator, and a frame
        /// whose XML body is cut off mid-element; each must give null rather than an exception.
        /// </summary>
        [Theory]
        [InlineData("IpRouterStateMessage")]
        [InlineData("<||>NoSuchMessage")]
        [InlineData("<||>IpRouterStateMessage|><?xml version=\"1.0\" encoding=\"utf-16\"?><IpRouterStateMessage><IsRunning>true</IsRu")]
        public void DamagedFrameIsRefused(string frame)
        {
            Assert.Null(MessageParser.TryParse(frame));
        }
    }
}

/*
 * Tests the IP router service, its worker and its filters. IPRouterService answers each UI message
 * with a reply built from the worker and the settings delegate, and starting it stores those
 * settings in the static IPRouterHelper.IPRouterSettings. The TP port test also reads that static
 * and must leave it as it found it. Further tests map driver connection states to router states,
 * read the device-state byte and check that group telegrams pass a filter only inside the rule's
 * ranges.
 */
using System;
using System.Collections.Generic;
using System.Net;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using ConnectionStateMessage = TaldaLor.Interface.Messages.ConnectionStateMessage;
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.IP.Router.Connection;
using TaldaLor.IP.Router.Common.CrossAppCommunication.Messages;
using TaldaLor.IP.Router.Common.Filters;
using TaldaLor.IP.Router.Filter;
using TaldaLor.IP.Router.Settings;
using Xunit;

namespace TaldaLor.IP.Router.Tests
{
    public class IPRouterServiceTests
    {
        /// <summary>
        /// The multicast address set here is what GetMulticastAddressRequestMessage must report
        /// back.
        /// </summary>
        private readonly IPRouterSettings settings = new IPRouterSettings
        {
            RoutingMulticastAddress = IPAddress.Parse("239.1.2.3"),
            IndividualAddress = IndividualAddress.Parse("1.1.203"),
            GroupAddressType = GroupAddressType.ThreeLvl
        };

        /// <summary>
        /// Each request message paired with the reply type the service must return for it.
        /// </summary>
        public static TheoryData<BaseMessage, Type> Messages => new TheoryData<BaseMessage, Type>
        {
            { new StartRouterMessage(), typeof(IpRouterStateMessage) },
            { new RestartRouterMessage(), typeof(IpRouterStateMessage) },
            { new StopRouterMessage(), typeof(IpRouterStateMessage) },
            { new GetIpRouterStateMessage(), typeof(IpRouterStateMessage) },
            { new GetKnxConnectionStateMessage(), typeof(KnxConnectionStateMessage) },
            { new GetUsbDevicesMessage(), typeof(AvailableUsbDevicesMessage) },
            { new GetMulticastAddressRequestMessage(), typeof(GetMulticastAddressResponseMessage) },
        };

        [Theory]
        [MemberData(nameof(Messages))]
        public void EachUiMessageIsAnsweredWithItsReply(BaseMessage message, Type reply)
        {
            using var worker = new IPRouterWorker();
            // The settings delegate always returns the same object, which the start test checks by
            // reference.
            var service = new IPRouterService(worker, () => settings, new FiltersRepository());

            var answer = service.Handle(message);

            Assert.IsType(reply, answer);
            // The running flag in the reply is checked against the worker itself rather than
            // against a fixed value.
            if (answer is IpRouterStateMessage state)
                Assert.Equal(worker.Running, state.IsRunning);
            if (answer is GetMulticastAddressResponseMessage multicast)
                Assert.Equal("239.1.2.3", multicast.IpAddresse);
        }

        [Fact]
        public void StartHandsTheLoadedSettingsToTheWorkerAndStopEndsTheService()
        {
            using var worker = new IPRouterWorker();
            var service = new IPRouterService(worker, () => settings, new FiltersRepository());

            service.Handle(new StartRouterMessage());
            // Starting puts the very settings object from the delegate into the shared static.
            Assert.Same(settings, IPRouterHelper.IPRouterSettings);
            Assert.False(service.StopRequested.IsSet);

            service.Handle(new StopRouterMessage());
            // Stopping sets the StopRequested event and leaves the worker not running.
            Assert.True(service.StopRequested.IsSet);
            Assert.False(worker.Running);
        }

        [Fact]
        public async System.Threading.Tasks.Task TpPortTestPutsTheRouterSettingsBack()
        {
            using var worker = new IPRouterWorker();
            // The static is set first so the test can see whether the port test leaves it pointing
            // at the same object.
            IPRouterHelper.IPRouterSettings = settings;

            // Opening a port that does not exist may throw; Record.ExceptionAsync catches any
            // exception so only the settings afterwards are checked.
            await Record.ExceptionAsync(() => worker.TestTpConnection("/dev/no-such-port", 0, new Telegram()));

            Assert.Same(settings, IPRouterHelper.IPRouterSettings);
        }
    }

    public class KnxConnectionStateTests
    {
        [Theory]
        [InlineData(TaldaLor.Interface.Connection.ConnectionState.Connecting, KNXCableState.PlugIn, EConnectionState.Connecting, ECableState.Connected)]
        [InlineData(TaldaLor.Interface.Connection.ConnectionState.Disconnected, KNXCableState.NotOperational, EConnectionState.Disconnected, ECableState.Disconnected)]
        public void DriverStatesMapToTheRouterStates(TaldaLor.Interface.Connection.ConnectionState state, KNXCableState cable, EConnectionState expected, ECableState expectedCable)
        {
            // ConvertMessage turns a driver connection-state message into the router's connection
            // state and cable state.
            var converted = ConnectionUtils.ConvertMessage(new ConnectionStateMessage(state, cable, ConnectionStateChangedReason.UNSPECIFIED));

            Assert.Equal(expected, converted.State);
            Assert.Equal(expectedCable, converted.CableState);
        }

        [Fact]
        public void DeviceStateSetsBit0WhileTheBusIsDisconnected()
        {
            using var bus = new DummyKnxConnection();
            using var ip = new TaldaLor.IP.Interface.Connection.IPConnection();

            // With a fresh dummy bus connection and a fresh IP connection the expected state byte
            // is 0x01, bit 0 alone.
            Assert.Equal(0x01, IPRouterHelper.GetDeviceState(bus, ip));
        }
    }

    public class FilterWorkerTests
    {
        // Three-level rule 1/2/0..10, two-level rule 3/0..100, free rule 5000..6000.
        private static FilterRule Rule(int from1, int to1, int from2 = 0, int to2 = 0, int from3 = 0, int to3 = 0) =>
            new FilterRule(new FilterRange(from1, to1), new FilterRange(from2, to2), new FilterRange(from3, to3));

        /// <summary>
        /// Three-level addresses split 5, 3 and 8 bits, so 0x0A 0x05 is 00001 010 then 5, which is
        /// 1/2/5; two-level addresses split 5 and 11 bits, so 0x18 0x64 is 3/100; free addresses
        /// are one 16-bit number, so 0x13 0x88 is 5000 and 0x17 0x71 is 6001.
        /// </summary>
        [Theory]
        [InlineData(GroupAddressType.ThreeLvl, true, 0x0A, 0x05, true)]   // 1/2/5 inbound
        [InlineData(GroupAddressType.ThreeLvl, false, 0x0A, 0x05, true)]  // 1/2/5 outbound
        [InlineData(GroupAddressType.ThreeLvl, true, 0x0A, 0x0B, false)]  // 1/2/11
        [InlineData(GroupAddressType.ThreeLvl, false, 0x0B, 0x05, false)] // 1/3/5
        [InlineData(GroupAddressType.Prefixed, true, 0x18, 0x64, true)]   // 3/100
        [InlineData(GroupAddressType.Prefixed, false, 0x18, 0x65, false)] // 3/101
        [InlineData(GroupAddressType.Free, true, 0x13, 0x88, true)]       // 5000
        [InlineData(GroupAddressType.Free, false, 0x17, 0x71, false)]     // 6001
        public void GroupTelegramPassesOnlyInsideARange(GroupAddressType type, bool inbound, byte high, byte low, bool forwarded)
        {
            var rule = type == GroupAddressType.ThreeLvl ? Rule(1, 1, 2, 2, 0, 10)
                : type == GroupAddressType.Prefixed ? Rule(3, 3, 0, 100) : Rule(5000, 6000);
            var rules = new List<FilterRule> { rule };
            var worker = new FilterWorker(type, new List<FilterRule>(), new List<FilterRule>());
            // The rules go only to the direction under test; the other direction is given null.
            worker.UpdateFilterRules(inbound ? rules : null, inbound ? null : rules, type);

            var address = new byte[] { high, low };
            var result = inbound
                ? worker.ForwardInboundTelegram(DestinationAddressType.GroupAddress, address)
                : worker.ForwardOutboundTelegram(DestinationAddressType.GroupAddress, address);

            Assert.Equal(forwarded, result);
            // An individual-address telegram is forwarded whatever the group rule says.
            Assert.True(worker.ForwardInboundTelegram(DestinationAddressType.IndividualAddress, address));
        }
    }
}

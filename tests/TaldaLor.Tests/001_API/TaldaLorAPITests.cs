/*
 * Checks TaldaLorAPI against a KnxUsbStandInDevice whose BCU memory the constructor fills before
 * any test opens a connection, so that OpenConnection can read the device's individual address
 * from it. Sending runs from a datapoint through the driver into the device's Received queue.
 * Receiving runs from PutOnBus through the driver into the DatapointChanged event of a Device
 * registered in api.Devices. Further tests cover the reflection helpers for datapoint types and
 * the message each call returns before a connection is open.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using KnxUsbStandIn;
using TaldaLor.API.Model;
using TaldaLor.API.Model.DatapointTypes;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.BCU;
using Xunit;

namespace TaldaLor.API.Tests
{
    /// <summary>
    /// TaldaLorAPI as the example joins it: the datapoint model and the USB driver on the KNX USB stand-in.
    /// </summary>
    public class TaldaLorAPITests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh api and device,
        /// and Dispose releases the api afterwards.
        /// </summary>
        private readonly TaldaLorAPI api = new TaldaLorAPI();
        private readonly KnxUsbStandInDevice usb = new KnxUsbStandInDevice();

        public TaldaLorAPITests()
        {
            // A BCU 1 image: mask type 0012, PEI type 1, individual address 1.1.5.
            usb.Memory[(int)BcuMemoryMap.MaskType + 1] = 0x12;
            usb.Memory[(int)BcuMemoryMap.PeiType] = 0x01;
            usb.Memory[(int)BcuMemoryMap.IndividualAddress] = 0x11;
            usb.Memory[(int)BcuMemoryMap.IndividualAddress + 1] = 0x05;
        }

        public void Dispose() => api.Dispose();

        // A switch on group address 1/2/<sub>.
        private static DPTSwitch Switch(byte sub)
        {
            var dpt = new DPTSwitch();
            // 0x0A holds main group 1 in its top five bits and middle group 2 in its low three
            // bits, so the two bytes read as 1/2/sub.
            dpt.GroupAddress.Add(new byte[] { 0x0A, sub });
            return dpt;
        }

        [Fact]
        public void OpenSendClose_OnTheUsbStandIn()
        {
            var light = Switch(0x03);
            light.SetValue(DPTSwitchValues.On);

            Assert.True(api.OpenConnection(usb).Success);
            Assert.True(api.SendCommand(light, false).Success);
            // From 1.1.5, the address the device reported on opening, to 1/2/3: GroupValueWrite 1.
            Assert.True(usb.Received.TryDequeue(out var frame));
            // The first received byte is left out of the comparison. The rest are source 1.1.5,
            // destination 1/2/3, 0xE1 for a group destination with routing counter 6 and length 1,
            // and 0x00 0x81 for GroupValueWrite with value 1 in the low bits.
            Assert.Equal(new byte[] { 0x11, 0x05, 0x0A, 0x03, 0xE1, 0x00, 0x81 }, frame.Skip(1));
            Assert.True(api.CloseConnection().Success);
            Assert.Equal(ConnectionState.Disconnected, api.State);
        }

        [Fact]
        public void SendCommand_DatapointWithoutGroupAddress_FailsWithoutSending()
        {
            Assert.True(api.OpenConnection(usb).Success);

            // A DPTSwitch with an empty GroupAddress list has no destination, so the result fails
            // and the Received queue stays empty.
            Assert.False(api.SendCommand(new DPTSwitch(), false).Success);
            Assert.True(usb.Received.IsEmpty);
        }

        [Fact]
        public void BusTelegram_UpdatesOnlyTheDatapointOfItsGroupAddress()
        {
            var matching = Switch(0x03);
            var other = Switch(0x04);
            var device = new Device { Name = "Lights" };
            // Two datapoints on neighbouring addresses let the test tell an update of only the
            // addressed datapoint from one that reaches every datapoint.
            device.Datapoints.Add(new Datapoint("1/2/3", matching));
            device.Datapoints.Add(new Datapoint("1/2/4", other));
            api.Devices.Add(device);
            var changed = new BlockingCollection<Datapoint>();
            device.DatapointChanged += (sender, e) => changed.Add(e.Datapoint);
            Assert.True(api.OpenConnection(usb).Success);

            // Unlike the encoded TP1 frame in the coding tests, this frame has no trailing
            // checksum byte.
            usb.PutOnBus(new byte[] { 0xBC, 0x11, 0x07, 0x0A, 0x03, 0xE1, 0x00, 0x81 }); // 1.1.7 writes 1 to 1/2/3

            // The event is awaited through the BlockingCollection with a five-second timeout, so
            // it can be raised on a thread other than the test's.
            Assert.True(changed.TryTake(out var datapoint, 5000));
            Assert.Same(matching, datapoint.DatapointType);
            Assert.Equal(DPTSwitchValues.On, matching.GetValue());
            Assert.Equal(DPTSwitchValues.Off, other.GetValue());
            // A short 200 ms wait checks that no second event follows for the datapoint on 1/2/4.
            Assert.False(changed.TryTake(out _, 200));
        }

        [Fact]
        public void GetSupportedDatapointTypes_ListsEveryConcreteType()
        {
            // The expected set is every non-abstract type assignable to DatapointType in the
            // assembly of DPTSwitch, so a new concrete type that the listing misses makes this
            // test fail.
            var concrete = typeof(DPTSwitch).Assembly.GetTypes().Where(type => typeof(DatapointType).IsAssignableFrom(type) && !type.IsAbstract);

            var listed = TaldaLorAPI.GetSupportedDatapointTypes();

            // Both sides are sorted by full name, so only the set of types counts, not the order
            // in which the listing returns them.
            Assert.Equal(concrete.OrderBy(type => type.FullName), listed.Select(dpt => dpt.DPTType).OrderBy(type => type.FullName));
            Assert.Contains(listed, dpt => dpt.ID == "HVACMode_Z");
        }

        [Fact]
        public void CreateDPTInstance_UsesTheNonPublicParameterlessConstructor()
        {
            Assert.Equal("29.1202.1", TaldaLorAPI.CreateDPTInstance<DPTPowerKWZ>().ID);
            // A type that is not a DatapointType, here string, is refused with ArgumentException
            // instead of being instantiated.
            Assert.Throws<ArgumentException>(() => TaldaLorAPI.CreateDPTInstance(typeof(string)));
        }

        /// <summary>
        /// Each entry wraps one call in a Func, so the theory runs it on a fresh api that was never
        /// opened.
        /// </summary>
        public static IEnumerable<object[]> CallsBeforeOpen() => new[]
        {
            new object[] { (Func<TaldaLorAPI, string>)(api => api.CloseConnection().Message) },
            new object[] { (Func<TaldaLorAPI, string>)(api => api.SendCommand(Switch(0x03), false).Message) },
            new object[] { (Func<TaldaLorAPI, string>)(api => api.RequestReset().Message) },
            new object[] { (Func<TaldaLorAPI, string>)(api => api.ActivateBusmonitorMode().Message) },
            new object[] { (Func<TaldaLorAPI, string>)(api => api.SetPhysicalAddress(1, 1, 9).Message) },
        };

        [Theory]
        [MemberData(nameof(CallsBeforeOpen))]
        public void CallBeforeOpen_AnswersConnectionNotOpened(Func<TaldaLorAPI, string> call)
        {
            // All five calls report the missing connection through the same message text and do
            // not throw.
            Assert.Equal("Connection not opened.", call(api));
        }
    }
}

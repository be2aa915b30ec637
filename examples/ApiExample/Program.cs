using System;
using System.Linq;
using System.Net;
using System.Threading;
using KnxUsbStandIn;
using TaldaLor.Interface.Driver.BCU;
using TaldaLor.API;
using TaldaLor.API.Model;
using TaldaLor.API.Model.DatapointTypes;

namespace ApiExample
{
    /// <summary>
    /// Uses TaldaLorAPI: lists the datapoint types, binds a switch to group address 1/2/3, writes it
    /// and receives it through the KNX USB stand-in (stubs/), then tries the serial and IP paths.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            Serilog.Log.Logger = new Serilog.LoggerConfiguration().MinimumLevel.Error().WriteTo.Sink(new LogSink()).CreateLogger();
            var types = TaldaLorAPI.GetSupportedDatapointTypes();
            Console.WriteLine($"Supported datapoint types: {types.Count}, e.g. " + string.Join(", ", types.Take(4).Select(t => $"{t.ID} {t.Name}")));

            using var api = new TaldaLorAPI();
            var light = new DPTSwitch();
            // The first byte packs main group 1 into its top five bits and middle group 2 into its
            // low three bits (0x0A >> 3 = 1, 0x0A & 7 = 2); the second byte is subgroup 3.
            light.GroupAddress.Add(new byte[] { 0x0A, 0x03 }); // 1/2/3
            var device = new Device { Name = "Light" };
            device.Datapoints.Add(new Datapoint("Switch", light));
            api.Devices.Add(device);
            // The handler sets this event, and Main waits on it once the Off telegram is on the
            // bus, so the program only goes on after the change is reported or the wait times out.
            using var changed = new ManualResetEventSlim();
            device.DatapointChanged += (sender, e) =>
            {
                Console.WriteLine($"DatapointChanged: {e.Datapoint.Name} = {((DPTSwitch)e.Datapoint.DatapointType).GetValue()}");
                changed.Set();
            };

            // The stand-in holds a BCU 1 image: mask type 0012, PEI type 1, individual address 1.1.5.
            var usb = new KnxUsbStandInDevice();
            usb.Memory[(int)BcuMemoryMap.MaskType + 1] = 0x12;
            usb.Memory[(int)BcuMemoryMap.PeiType] = 0x01;
            usb.Memory[(int)BcuMemoryMap.IndividualAddress] = 0x11;
            usb.Memory[(int)BcuMemoryMap.IndividualAddress + 1] = 0x05;
            Print("OpenConnection(USB stand-in)", api.OpenConnection(usb).Success, api.State);
            light.SetValue(DPTSwitchValues.On);
            var sent = api.SendCommand(light, false);
            Print("SendCommand(1/2/3 = On)", sent.Success, usb.Received.TryDequeue(out var frame) ? "stand-in received " + BitConverter.ToString(frame) : "nothing received");
            usb.PutOnBus(new byte[] { 0xBC, 0x11, 0x07, 0x0A, 0x03, 0xE1, 0x00, 0x80 }); // 1.1.7 writes Off to 1/2/3
            // Wait returns false after 5000 ms without a DatapointChanged.
            if (!changed.Wait(5000))
                Console.WriteLine("No DatapointChanged");
            Print("CloseConnection", api.CloseConnection().Success, api.State);

            Try("OpenConnection(\"/dev/ttyS0\", 19200)", () => api.OpenConnection("/dev/ttyS0", 19200));
            // The search logs why it ends and returns an empty list: show the first lines of those logs.
            LogSink.Show = true;
            // .Result blocks until the search ends; if the task fails, it throws, and Try prints
            // the exception.
            Try("GetIPInterfaces(1000 ms, 127.0.0.1)", () => api.GetIPInterfaces(1000, IPAddress.Loopback).Result.Count() + " interfaces");
        }

        private sealed class LogSink : Serilog.Core.ILogEventSink
        {
            public static bool Show;

            public void Emit(Serilog.Events.LogEvent logEvent)
            {
                if (Show)
                    Console.WriteLine("  log: " + string.Join(" ", logEvent.RenderMessage().Split('\n').Take(2).Select(line => line.Trim())));
            }
        }

        private static void Print(string call, bool success, object detail) => Console.WriteLine($"{call}: {(success ? "ok" : "failed")}, {detail}");

        private static void Try(string call, Func<object> run)
        {
            try
            {
                var result = run();
                // A Result prints as ok or failed, with its message and any exception message; any
                // other value is printed as it is.
                Console.WriteLine($"{call}: " + (result is Result r ? $"{(r.Success ? "ok" : "failed")} {r.Message} {r.Exception?.Message}" : result));
            }
            catch (Exception ex)
            {
                Console.WriteLine($"{call}: {ex.GetType().Name}: {ex.Message}");
            }
        }
    }
}

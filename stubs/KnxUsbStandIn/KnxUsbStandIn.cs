// Stand-in for a KNX USB interface (a HID device), since no device can be had here. It speaks the
// report layout of TaldaLor.USB.LLD (64-byte reports; first report: header of 8 bytes from byte 3
// with protocol, EMI or service id and a connection header, body from byte 11) with a small device
// memory: it offers EMI1 only, answers the supported-EMI query, the reset, EMI1 get/set value on its
// memory, confirms each L_Data request it receives (kept in Received), and lets its user put a bus
// telegram (L_Data indication) or a bus power change on the line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HidSharp;

namespace KnxUsbStandIn
{
    public class KnxUsbStandInDevice : HidDevice
    {
        private const int ReportLength = 64;
        private const byte DeviceProtocol = 0x00, EmiProtocol = 0x02;

        private KnxUsbStandInStream current;
        private byte activeEmi;

        /// <summary>
        /// The device memory read and written by EMI1 get/set value (address = 2 bytes, high first);
        /// its user loads the image (mask type, PEI type, address table, individual address).
        /// </summary>
        public byte[] Memory { get; } = new byte[0x10000];

        /// <summary>The L_Data request bodies received (without the 0x11 message code), in order.</summary>
        public ConcurrentQueue<byte[]> Received { get; } = new ConcurrentQueue<byte[]>();

        public override string DevicePath => "standin://knx-usb/1";
        public override int VendorID => 0x0C72;
        public override int ProductID => 0x0001;
        public override int ReleaseNumberBcd => 0x0100;
        public override string GetFileSystemName() => DevicePath;
        public override string GetProductName(GetStringFlags flags) => "KNX USB stand-in";
        public override string GetManufacturer(GetStringFlags flags) => "stand-in";
        public override string GetSerialNumber(GetStringFlags flags) => "0001";
        public override int GetMaxInputReportLength() => ReportLength;
        public override int GetMaxOutputReportLength() => ReportLength;
        public override int GetMaxFeatureReportLength() => 0;

        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig) => current = new KnxUsbStandInStream(this);

        /// <summary>Puts a TP1 frame (control byte up to the last data byte) on the line as an L_Data indication.</summary>
        public void PutOnBus(byte[] frame) => Reply(EmiProtocol, activeEmi, 0x00, new byte[] { 0x49 }.Concat(frame).ToArray());

        /// <summary>Reports the bus power (bus connection status).</summary>
        public void SetBusPower(bool supply) => Reply(DeviceProtocol, 0x04, 0x00, new byte[] { 0x03, (byte)(supply ? 1 : 0) });

        internal void Handle(byte protocol, byte id, byte code, byte[] body)
        {
            if (protocol == DeviceProtocol && id == 0x00)
                Reply(DeviceProtocol, 0x1E, 0x08, new byte[] { 0x01 }, 0x02); // supported EMI: EMI1 only
            else if (protocol == DeviceProtocol && id == 0x01)
                activeEmi = body[0];
            else if (protocol != EmiProtocol)
                return;
            else if (body.Length == 1 && body[0] == 0xF1)
                Reply(EmiProtocol, activeEmi, 0x00, new byte[] { 0xF0 });
            else if (code == 0x1A)
            {
                Received.Enqueue(body.Skip(1).ToArray());
                Reply(EmiProtocol, activeEmi, 0x1A, new byte[] { 0x4E }.Concat(body.Skip(1)).ToArray());
            }
            else if (code == 0x20)
            {
                int address = body[2] << 8 | body[3];
                if (body.Length > 4)
                    Array.Copy(body, 4, Memory, address, body.Length - 4);
                else
                    Reply(EmiProtocol, activeEmi, 0x20, new byte[] { 0x1F, body[1], body[2], body[3] }.Concat(Memory.Skip(address).Take(body[1])).ToArray());
            }
        }

        private void Reply(byte protocol, byte id, byte code, byte[] body, byte header0 = 0x00)
        {
            var frame = new List<byte> { 0x00, 0x08, (byte)(body.Length >> 8), (byte)body.Length, protocol, id, header0, code };
            frame.AddRange(body);
            for (int offset = 0, seq = 1; offset < frame.Count; offset += ReportLength - 3, seq++)
            {
                int count = Math.Min(ReportLength - 3, frame.Count - offset);
                var report = new byte[ReportLength];
                report[0] = 0x01;
                report[1] = (byte)(seq << 4 | (offset == 0 ? 1 : 0) | (offset + count == frame.Count ? 2 : 0) | (frame.Count > ReportLength - 3 ? 4 : 0));
                report[2] = (byte)count;
                frame.CopyTo(offset, report, 3, count);
                if (current != null && !current.Outgoing.IsAddingCompleted)
                    current.Outgoing.Add(report);
            }
        }
    }

    /// <summary>The open link to the stand-in: written reports go to the device, its replies are read.</summary>
    public class KnxUsbStandInStream : HidStream
    {
        private readonly KnxUsbStandInDevice device;
        private readonly List<byte> message = new List<byte>();
        private bool closed;

        internal KnxUsbStandInStream(KnxUsbStandInDevice device) : base(device)
        {
            this.device = device;
        }

        internal BlockingCollection<byte[]> Outgoing { get; } = new BlockingCollection<byte[]>();

        public override int ReadTimeout { get; set; } = -1;
        public override int WriteTimeout { get; set; } = -1;

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (Outgoing.TryTake(out var report, ReadTimeout))
            {
                int length = Math.Min(count, report.Length);
                Array.Copy(report, 0, buffer, offset, length);
                return length;
            }
            if (Outgoing.IsCompleted)
                throw new IOException("The stand-in stream is closed.");
            throw new TimeoutException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (closed)
                throw new IOException("The stand-in stream is closed.");
            var report = buffer.Skip(offset).Take(count).ToArray();
            if ((report[1] & 0x01) != 0)
                message.Clear();
            message.AddRange(report.Skip(3).Take(report[2]));
            if ((report[1] & 0x02) != 0)
                device.Handle(message[4], message[5], message[7], message.Skip(8).ToArray());
        }

        public override void GetFeature(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override void SetFeature(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            closed = true;
            Outgoing.CompleteAdding();
            base.Dispose(disposing);
        }
    }
}

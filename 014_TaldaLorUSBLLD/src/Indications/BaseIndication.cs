/*
 * Decodes one indication that arrives as a run of HID reports, the last of which is flagged in
 * byte 1. GetIndicationData copies the queued reports up to that flagged one without dequeuing
 * them, the constructor parses the copy into header fields and a reassembled payload, and
 * RemoveIndicationData later dequeues the same reports. Because reading comes before removal, a
 * caller can inspect an indication and reject it while the queue stays intact.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.USB.LLD.Connection;
using TaldaLor.USB.LLD.ProtocolCommon;

namespace TaldaLor.USB.LLD.Indications
{
    internal abstract class BaseIndication
    {

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<BaseIndication>();

        public BaseIndication(List<byte[]> indicationData)
        {
            // IndicationData must be set before ParseIndication runs; a null list from
            // GetIndicationData makes First() throw, so construction fails instead of producing a
            // half-filled object.
            this.IndicationData = indicationData;
            ParseIndication();
        }

        public List<byte[]> IndicationData { get; set; }
        public byte HeaderLength { get; set; }
        public byte CurrentReportNumber { get; set; }
        public byte EndReportNumber { get; set; }
        public byte NextReportNr { get; set; }
        public byte ChannelId { get; set; }
        public byte SeqCounter { get; set; }
        public int DataLength { get; set; }
        public UsbProtocol Protocol { get; set; }
        public UsbEmi EMI { get; set; }
        public UsbDeviceFeatureService DeviceFeatureService { get; set; }
        public byte[] ConnHeader { get; set; }
        public byte[] Data { get; set; }
        /// <summary>
        /// The EMI or service id byte of the first report (byte 8), as sent.
        /// </summary>
        public byte IndicationId { get; set; }
        /// <summary>
        /// Connection header followed by the body; Value[1] is the service code the parsers match.
        /// </summary>
        public byte[] Value => this.ConnHeader.Concat(this.Data).ToArray();

        public abstract override string ToString();

        internal static List<byte[]> GetIndicationData(ConcurrentQueue<HidReport> reports)
        {
            // Without an end-flagged report the indication is incomplete, so null is returned and
            // the queue is left untouched.
            if (EndPacketReceived(reports) == false)
            {
                Logger.Warn("No EndPacket received!");
                return null;
            }

            var indicationData = new List<byte[]>();
            // Reads by index without dequeuing and stops at the first end packet, so reports of a
            // following indication are excluded; with byte 1 values 0x00, 0x00, 0x02, 0x00 the
            // list gets the first three contents.
            for (int i = 0; i < reports.Count; i++)
            {
                byte[] data = reports.ElementAt(i).Content;
                indicationData.Add(data);
                bool isEndPacket = IsEndPacket(indicationData.Last());
                if (isEndPacket == true)
                    break;
            }
            return indicationData;
        }

        internal static bool RemoveIndicationData(ConcurrentQueue<HidReport> reports)
        {
            HidReport report;
            bool ret = false;
            while (!ret)
            {
                // Dequeues the same reports GetIndicationData copied, up to and including the end
                // packet; if the queue runs dry first it returns false, and the reports already
                // dequeued stay removed.
                if (!reports.TryDequeue(out report))
                {
                    Logger.Error("IndicationsData could not be removed altogether from Queue!");
                    return false;
                }
                if (IsEndPacket(report.Content))
                    return true;
            }
            Logger.Error("IndicationsData could not be removed altogether from Queue!");
            return false;
        }

        private static bool IsEndPacket(byte[] content)
        {
            // Bit 0x02 of byte 1 marks the last report, so 0x03 is an end packet and 0x01 is not.
            bool ret = (content[1] & 0x2) == 0x2;
            return ret;
        }

        internal static bool EndPacketReceived(ConcurrentQueue<HidReport> indicationData)
        {
            return indicationData.Any(report => IsEndPacket(report.Content));
        }

        /// <summary>
        /// parse and set the values from the indication data
        /// </summary>
        private void ParseIndication()
        {
            // The first packet contains some more information than the others.
            var firstEl = this.IndicationData.First();
            int arrayIdx = 3;

            // First-report layout: byte 3 channel, 4 sequence counter, 5 and 6 length high then
            // low, 7 protocol, 8 EMI or service id, 9 and 10 connection header, payload from 11;
            // length bytes 0x01, 0x2C give DataLength 300.
            this.ChannelId = firstEl[arrayIdx++];
            this.SeqCounter = firstEl[arrayIdx++];
            this.DataLength = (firstEl[arrayIdx++] << 8) | firstEl[arrayIdx++];
            this.Protocol = (UsbProtocol)firstEl[arrayIdx++];
            this.IndicationId = firstEl[arrayIdx];
            // Each branch advances arrayIdx past byte 8 exactly once, so the connection header
            // starts at byte 9 for every protocol; only the meaning given to byte 8 changes.
            bool isData = (this.Protocol == UsbProtocol.Emi);
            if (isData == true)
            {
                this.EMI = (UsbEmi)firstEl[arrayIdx++];
                this.DeviceFeatureService = (UsbDeviceFeatureService)0;
            }
            else
            {
                bool isDeviceCommand = (this.Protocol == UsbProtocol.Device);
                if (isDeviceCommand)
                {
                    this.EMI = (UsbEmi)0;
                    this.DeviceFeatureService = (UsbDeviceFeatureService)firstEl[arrayIdx++];
                }
                else
                {
                    this.EMI = (UsbEmi)0;
                    this.DeviceFeatureService = (UsbDeviceFeatureService)0;
                    arrayIdx++;
                }
            }

            this.ConnHeader = new byte[2];
            Array.Copy(firstEl, arrayIdx, this.ConnHeader, 0, 2);
            arrayIdx += 2;

            this.Data = new byte[this.DataLength];
            // The first report carries at most FirstLimit (64 - 11) payload bytes, and never more than it
            // actually holds after the header.
            var length = Math.Min(this.DataLength, Constants.FirstLimit);
            // This also clamps to the bytes actually present after index 11, so a short report
            // cannot overrun; DataLength 2 in a 64-byte report copies only bytes 11 and 12.
            length = Math.Min(length, Math.Max(0, firstEl.Length - arrayIdx));
            Array.Copy(firstEl, arrayIdx, this.Data, 0, length);
            int adjIdx = length;

            foreach (byte[] frame in this.IndicationData.Skip(1))
            {
                // Continuation reports hold their payload length in byte 2 and their payload from
                // byte 3; clamping to the report size and to the space left in Data means that
                // frames arriving after Data is full add nothing.
                int frameLength = Math.Min(frame[2], Math.Max(0, frame.Length - 3));
                frameLength = Math.Min(frameLength, this.Data.Length - adjIdx);
                Array.Copy(frame, 3, this.Data, adjIdx, frameLength);
                adjIdx += frameLength;
            }
        }
    }
}

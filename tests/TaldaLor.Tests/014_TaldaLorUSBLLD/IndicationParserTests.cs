/*
 * Tests how HID reports from a USB interface are parsed into indications. Each parser takes
 * reports from a shared queue and joins a body that spans several reports. The queue's contents
 * afterwards show which reports it took.
 */
using System.Collections.Concurrent;
using System.Linq;
using TaldaLor.USB.LLD.Connection;
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.ProtocolCommon;
using Xunit;

namespace TaldaLor.USB.LLD.Tests
{
    public class IndicationParserTests
    {
        // A 64-byte report: report id 1, packet info, count of the bytes that follow.
        private static HidReport Report(byte packetInfo, params byte[] bytes)
        {
            // Bytes after the payload stay 0.
            var report = new byte[64];
            report[0] = 0x01;
            report[1] = packetInfo;
            report[2] = (byte)bytes.Length;
            bytes.CopyTo(report, 3);
            return new HidReport(report);
        }

        [Fact]
        public void SplitReports_AreJoinedIntoOneBody()
        {
            // 60 body bytes: 53 in the first report after the 8-byte header, 7 in the second.
            var body = new byte[] { 0x49 }.Concat(Enumerable.Range(1, 59).Select(i => (byte)i)).ToArray();
            // The fourth header byte gives the body length, 60.
            var header = new byte[] { 0x00, 0x08, 0x00, 60, 0x02, 0x00, 0x00, 0x00 };
            var reports = new ConcurrentQueue<HidReport>();
            // 3 report bytes, 8 header bytes and 53 body bytes fill the 64-byte report exactly.
            reports.Enqueue(Report(0x15, header.Concat(body.Take(53)).ToArray()));
            reports.Enqueue(Report(0x26, body.Skip(53).ToArray()));

            var indication = LDataIndication.TryParse(reports, UsbEmi.Emi1);

            Assert.Equal(body, indication.Data);
            // Both reports are taken from the queue once the body is complete.
            Assert.True(reports.IsEmpty);
        }

        [Theory]
        [InlineData(0x00, 0)] // NoError
        [InlineData(0x80, 1)] // Error
        public void LDataConfirm_TopBitOfTheFirstHeaderByteIsTheConfirmFlag(byte flags, int expected)
        {
            var reports = new ConcurrentQueue<HidReport>();
            // The byte before 0x1A carries the confirm flag; 0x80 sets its top bit.
            reports.Enqueue(Report(0x13, 0x00, 0x08, 0x00, 0x01, 0x02, 0x00, flags, 0x1A, 0x4E));

            Assert.Equal((ConfirmFlag)expected, LDataConfirmIndication.TryParse(reports, UsbEmi.Emi1).ConfirmFlag);
        }

        [Theory]
        [InlineData(0x29, false)] // L_Data.ind, not the reply
        [InlineData(0xFB, true)]  // M_PropRead.con
        public void CEmiPropertyReplyMustBeAPropertyReadConfirmation(byte messageCode, bool taken)
        {
            var reports = new ConcurrentQueue<HidReport>();
            // The body length byte is 3, and the message code is the first body byte.
            reports.Enqueue(Report(0x13, 0x00, 0x08, 0x00, 0x03, 0x02, 0x02, 0x00, 0x00, messageCode, 0x00, 0x00));

            Assert.Equal(taken, GetPropertyIndication.TryParse(reports, UsbEmi.CEmi) != null);
            // A rejected reply leaves its report in the queue, while an accepted one takes it.
            Assert.Equal(taken, reports.IsEmpty);
        }
    }
}

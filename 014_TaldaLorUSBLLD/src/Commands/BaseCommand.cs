using System;
using System.Collections.Generic;
using TaldaLor.USB.LLD.ProtocolCommon;

namespace TaldaLor.USB.LLD.Commands;

/// <summary>
/// A request to the interface, sent as HID output reports of 64 bytes: [0] report id 1, [1] sequence
/// number (high nibble) and packet type (bit 0 start, bit 1 end, bit 2 partial), [2] count of the
/// bytes that follow from [3]. The first report then holds the transfer header (version 0, header
/// length 8, body length big-endian, protocol id, EMI or service id, a two-byte connection header
/// whose second byte is the service code) and up to FirstLimit body bytes; later reports carry up
/// to SecondLimit body bytes each. Replies use the same layout (see BaseIndication).
/// </summary>
internal abstract class BaseCommand
{
    private const int ReportLength = 64;

    protected BaseCommand(UsbProtocol protocol, byte id, byte code, byte[] body)
    {
        this.Protocol = protocol;
        this.Id = id;
        this.Code = code;
        this.Body = body;
    }

    public UsbProtocol Protocol { get; }

    public byte Id { get; }

    public byte Code { get; }

    public byte[] Body { get; }

    /// <summary>
    /// Set by the state once it has handled the reply to this command.
    /// </summary>
    public bool Finalized { get; set; }

    /// <summary>
    /// False for requests the interface does not answer; they are done once sent.
    /// </summary>
    public virtual bool AwaitsReply => true;

    internal bool Sent { get; set; }

    internal List<byte[]> ToReports()
    {
        var frame = new List<byte> { 0x00, 0x08, (byte)(Body.Length >> 8), (byte)Body.Length, (byte)Protocol, Id, 0x00, Code };
        frame.AddRange(Body);
        var reports = new List<byte[]>();
        for (int offset = 0, seq = 1; offset < frame.Count; offset += Constants.SecondLimit, seq++)
        {
            int count = Math.Min(Constants.SecondLimit, frame.Count - offset);
            int type = (offset == 0 ? 0x01 : 0) | (offset + count == frame.Count ? 0x02 : 0) | (frame.Count > Constants.SecondLimit ? 0x04 : 0);
            var report = new byte[ReportLength];
            report[0] = 0x01;
            report[1] = (byte)((seq << 4) | type);
            report[2] = (byte)count;
            frame.CopyTo(offset, report, 3, count);
            reports.Add(report);
        }
        return reports;
    }

    /// <summary>
    /// The service code of an EMI message for the given EMI: EMI1, EMI2, or 0 for cEMI.
    /// </summary>
    protected static byte CodeFor(UsbEmi emi, byte emi1, byte emi2) => emi == UsbEmi.Emi1 ? emi1 : emi == UsbEmi.Emi2 ? emi2 : (byte)0;

    public override string ToString() => $"{GetType().Name}: {BitConverter.ToString(Body)}";
}

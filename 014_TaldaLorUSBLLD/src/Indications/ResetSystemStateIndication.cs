/*
 * Recognises the interface's reply to a reset in the queue of received HID reports. TryParse
 * decodes the message at the front of the queue through BaseIndication and accepts it only when it
 * is an EMI message whose first body byte is 0xF0. Only then are its reports removed from the
 * queue. Any other message returns null and stays queued for another parser. The active EMI is not
 * consulted, because the code is the same for every EMI.
 */
namespace TaldaLor.USB.LLD.Indications
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.USB.LLD.Connection;
    using TaldaLor.USB.LLD.ProtocolCommon;

    /// <summary>
    /// Reply to a reset request: an EMI message whose body is the reset indication code 0xF0
    /// (M_Reset.ind), for every EMI.
    /// </summary>
    internal class ResetSystemStateIndication : BaseIndication
    {
        private static readonly LogManagerFactory _logFactory = LogManager.GetLogger<ResetSystemStateIndication>();

        public ResetSystemStateIndication(List<byte[]> reportData)
            : base(reportData)
        {
        }

        public static ResetSystemStateIndication TryParse(ConcurrentQueue<HidReport> reportData, UsbEmi active)
        {
            if ((reportData is null) || reportData.IsEmpty)
                return null;

            try
            {
                // An exception while decoding is logged and returns null, and the message's
                // reports stay in the queue.
                var indication = new ResetSystemStateIndication(GetIndicationData(reportData));
                const byte code = 0xF0;
                // Other messages stay queued for the next parser.
                if (indication.Protocol != UsbProtocol.Emi || indication.Data.Length < 1 || indication.Data[0] != code)
                    return null;
                return RemoveIndicationData(reportData) ? indication : null;
            }
            catch (Exception ex)
            {
                _logFactory.Error("Can't parse reset indication: {0}", ex);
                return null;
            }
        }

        public override string ToString() => $"ResetSystemStateIndication: {BitConverter.ToString(this.Data)}";
    }
}

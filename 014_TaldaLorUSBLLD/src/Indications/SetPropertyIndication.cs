/*
 * Recognises a property write confirm in the queue of received HID reports. TryParse decodes the
 * message at the front of the queue through BaseIndication and accepts it only when it is an EMI
 * message with at least two body bytes starting with 0xF5. Only then are its reports dequeued. Any
 * other message, or an exception while decoding (which is logged), returns null and leaves the
 * queue unchanged. The active EMI is passed in but not used.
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
    /// Confirm of a property write: an EMI message whose body starts with 0xF5 (M_PropWrite.con);
    /// EMI1 value writes get none.
    /// </summary>
    internal class SetPropertyIndication : BaseIndication
    {
        private static readonly LogManagerFactory _logFactory = LogManager.GetLogger<SetPropertyIndication>();

        public SetPropertyIndication(List<byte[]> reportData)
            : base(reportData)
        {
        }

        public static SetPropertyIndication TryParse(ConcurrentQueue<HidReport> reportData, UsbEmi active)
        {
            if ((reportData is null) || reportData.IsEmpty)
                return null;

            try
            {
                var indication = new SetPropertyIndication(GetIndicationData(reportData));
                const byte code = 0xF5;
                // Other messages stay queued for the next parser.
                if (indication.Protocol != UsbProtocol.Emi || indication.Data.Length < 2 || indication.Data[0] != code)
                    return null;
                return RemoveIndicationData(reportData) ? indication : null;
            }
            catch (Exception ex)
            {
                _logFactory.Error("Can't parse set property indication: {0}", ex);
                return null;
            }
        }

        public override string ToString() => $"SetPropertyIndication: {BitConverter.ToString(this.Data)}";
    }
}

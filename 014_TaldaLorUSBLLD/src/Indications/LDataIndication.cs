namespace TaldaLor.USB.LLD.Indications
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.USB.LLD.Connection;
    using TaldaLor.USB.LLD.ProtocolCommon;

    /// <summary>
    /// A telegram from the bus: an EMI message whose body starts with the L_Data.ind code of the
    /// active EMI (EMI1 0x49, EMI2 and cEMI 0x29), followed by the frame.
    /// </summary>
    internal class LDataIndication : BaseIndication
    {
        private static readonly LogManagerFactory _logFactory = LogManager.GetLogger<LDataIndication>();

        public LDataIndication(List<byte[]> reportData)
            : base(reportData)
        {
        }

        public static LDataIndication TryParse(ConcurrentQueue<HidReport> reportData, UsbEmi active)
        {
            if ((reportData is null) || reportData.IsEmpty)
                return null;

            try
            {
                var indication = new LDataIndication(GetIndicationData(reportData));
                byte code = active == UsbEmi.Emi1 ? (byte)0x49 : (byte)0x29;
                // Other messages stay queued for the next parser.
                if (indication.Protocol != UsbProtocol.Emi || indication.Data.Length < 2 || indication.Data[0] != code)
                    return null;
                return RemoveIndicationData(reportData) ? indication : null;
            }
            catch (Exception ex)
            {
                _logFactory.Error("Can't parse LData indication: {0}", ex);
                return null;
            }
        }

        public override string ToString() => $"LDataIndication: {BitConverter.ToString(this.Data)}";
    }
}

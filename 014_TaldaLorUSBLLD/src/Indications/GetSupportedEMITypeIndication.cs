/*
 * Recognises the device's answer listing which EMI protocol variants it supports and decodes it
 * into three flags. The constructor reads the flags from the third Value byte. TryParse accepts
 * the candidate only when its id and first two Value bytes match, and only then removes its
 * reports from the queue.
 */
namespace TaldaLor.USB.LLD.Indications
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.Interface;
    using TaldaLor.USB.LLD.Connection;

    internal class GetSupportedEMITypeIndication : BaseIndication
    {
        private static readonly LogManagerFactory _logFactory = LogManager.GetLogger<GetSupportedEMITypeIndication>();

        public GetSupportedEMITypeIndication(List<byte[]> reportData)
            : base(reportData)
        {
            // Bits 0, 1 and 2 of Value[2] give EMI1, EMI2 and EMI3 support. These assignments run
            // after the property initializers, so they replace the false defaults. A Value shorter
            // than three bytes throws here.
            this.ContainsEmi1 = this.Value[2].BitBoolValue(0);
            this.ContainsEmi2 = this.Value[2].BitBoolValue(1);
            this.ContainsEmi3 = this.Value[2].BitBoolValue(2);
        }

        public bool ContainsEmi1 { get; set; } = false;

        public bool ContainsEmi2 { get; set; } = false;

        public bool ContainsEmi3 { get; set; } = false;

        public static GetSupportedEMITypeIndication TryParse(ConcurrentQueue<HidReport> reportData)
        {
            GetSupportedEMITypeIndication indication = null;

            if ((reportData is null) || !(reportData.Count >= 1))
            {
                _logFactory.Error($"Can't parse Get Supported EMI Type indication.");
            }
            else
            {
                try
                {
                    // An exception from the constructor or from the checks below is caught and
                    // yields null.
                    indication = new GetSupportedEMITypeIndication(GetIndicationData(reportData));
                    if (indication.Value.Length == 1)
                    {
                        _logFactory.Debug($"Found a Supported EMI Type indication with value {BitConverter.ToString(reportData.First().Content)}.");
                        indication = null;
                    }
                    else if (indication.IndicationId != 0x1E || indication.Value[0] != 0x02 || indication.Value[1] != 0x08)
                    {
                        // Reached unless IndicationId is 0x1E, Value[0] is 0x02 and Value[1] is
                        // 0x08. A mismatch leaves the reports queued for another parser.
                        _logFactory.Debug($"Found a Supported EMI Type indication with value {BitConverter.ToString(reportData.First().Content)}.");
                        indication = null;
                    }
                    else
                    {
                        // Reports are removed only for an accepted reply. If removal fails, null
                        // is returned even though the bytes matched.
                        if (RemoveIndicationData(reportData) == false)
                        {
                            _logFactory.Error("Get Supported EMI Type indication was found but not correctly processed.");
                            indication = null;
                        }
                    }
                }
                catch (Exception)
                {
                    _logFactory.Error($"Can't parse Get Supported EMI Type indication from report '{BitConverter.ToString(reportData.First().Content)}'.");
                    indication = null;
                }
            }

            return indication;
        }

        public override string ToString() => $"GetSupportedEMITypeIndication: Id = '{this.IndicationId}'";
    }
}

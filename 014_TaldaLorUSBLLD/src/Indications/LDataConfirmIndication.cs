/*
 * Recognises the confirmation the device sends after an L_Data frame and extracts its confirm flag
 * and the transport and application control bytes. TryParse builds a candidate from the reports at
 * the head of the queue. It rejects the candidate by length or by an EMI-specific marker in
 * Value[1]. Only for an accepted candidate does it fill the fields and remove the reports from the
 * queue.
 */
namespace TaldaLor.USB.LLD.Indications
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.USB.LLD.Connection;
    using TaldaLor.USB.LLD.ProtocolCommon;

    internal class LDataConfirmIndication : BaseIndication
    {
        private static readonly LogManagerFactory _logFactory = LogManager.GetLogger<LDataConfirmIndication>();

        public LDataConfirmIndication(List<byte[]> reportData)
            : base(reportData)
        {
        }

        /// <summary>
        /// Set only by TryParse on acceptance; a directly constructed instance keeps the default
        /// value.
        /// </summary>
        public ConfirmFlag ConfirmFlag { get; set; }

        /// <summary>
        /// Holds a separate copy of the whole Value array, filled by TryParse.
        /// </summary>
        public byte[] ApciTpci { get; set; }

        public static LDataConfirmIndication TryParse(ConcurrentQueue<HidReport> reportData, UsbEmi active)
        {
            LDataConfirmIndication indication = null;

            // Needs at least one queued report; otherwise null is returned and the queue is left
            // untouched.
            if ((reportData is null) || !(reportData.Count >= 1))
            {
                _logFactory.Error($"Can't parse LData confirm indication.");
            }
            else
            {
                try
                {
                    // An exception from building or checking the candidate, such as an index past
                    // the end of Value, is caught below and yields null.
                    indication = new LDataConfirmIndication(GetIndicationData(reportData));
                    // A one-byte Value is rejected before Value[1] is read.
                    if (indication.Value.Length == 1)
                    {
                        _logFactory.Debug($"Found a LData confirm indication with value {BitConverter.ToString(reportData.First().Content)}.");
                        indication = null;
                    }
                    else if (active == UsbEmi.Emi1 && indication.Value[1] != 0x1A)
                    {
                        // EMI1 requires Value[1] to be 0x1A, and the next branch requires 0x22 for
                        // EMI2. cEMI or any other active value passes with no marker check.
                        _logFactory.Debug($"Found a LData confirm indication with value {BitConverter.ToString(reportData.First().Content)}.");
                        indication = null;
                    }
                    else if (active == UsbEmi.Emi2 && indication.Value[1] != 0x22)
                    {
                        _logFactory.Debug($"Found a LData confirm indication with value {BitConverter.ToString(reportData.First().Content)}.");
                        indication = null;
                    }
                    else
                    {
                        // The confirm bit is the top bit of Value[0] for EMI1 and of Value[1] for
                        // other EMIs, shifted down to 0 (NoError) or 1 (Error).
                        indication.ConfirmFlag = active == UsbEmi.Emi1 ? (ConfirmFlag)(indication.Value[0] >> 7) : (ConfirmFlag)(indication.Value[1] >> 7);

                        // Copying into a new array means writes to the elements of Value do not
                        // show in ApciTpci, nor the other way round.
                        indication.ApciTpci = new byte[indication.Value.Length];
                        Array.Copy(indication.Value, 0, indication.ApciTpci, 0, indication.Value.Length);

                        // Removal comes last, so the queue is left untouched for every rejected
                        // candidate. A failed removal discards the result.
                        var removeAssert = RemoveIndicationData(reportData);

                        if (!removeAssert)
                        {
                            _logFactory.Error("LData confirm indication found but not correctly processed.");
                            indication = null;
                        }
                    }
                }
                catch (Exception)
                {
                    _logFactory.Error($"Can't parse LData confirm indication from report '{BitConverter.ToString(reportData.First().Content)}'.");
                    indication = null;
                }
            }

            return indication;
        }

        public override string ToString() => $"LDataConfirmIndication: Id = '{this.IndicationId}'";
    }
}

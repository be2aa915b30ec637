/*
 * Recognises a device reply to a get-property command at the head of a queue of HID reports. Its
 * reports are consumed only once the reply has been accepted. TryParse builds a candidate through
 * the base class's GetIndicationData and rejects it by length or by a protocol-specific marker.
 * Only after that does it call RemoveIndicationData, so a rejected report stays queued for other
 * parsers.
 */
namespace TaldaLor.USB.LLD.Indications
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.Interface.Driver.CEmi;
    using TaldaLor.USB.LLD.Connection;
    using TaldaLor.USB.LLD.ProtocolCommon;

    /// <summary>
    /// Reply to a get-property command, accepted only when its second value byte matches the active
    /// EMI protocol, or under cEMI when it is a property read confirmation.
    /// </summary>
    internal class GetPropertyIndication : BaseIndication
    {
        private static readonly LogManagerFactory _logFactory = LogManager.GetLogger<GetPropertyIndication>();

        public GetPropertyIndication(List<byte[]> reportData)
            : base(reportData)
        {
        }

        public static GetPropertyIndication TryParse(ConcurrentQueue<HidReport> reportData, UsbEmi active)
        {
            GetPropertyIndication indication = null;

            // Needs at least one queued report; none counts as unparseable and returns null
            // without touching the queue.
            if ((reportData is null) || !(reportData.Count >= 1))
            {
                _logFactory.Error($"Can't parse Get Property indication.");
            }
            else
            {
                try
                {
                    // Any exception from here on, such as an index past the end of Value or Data,
                    // is caught below and turns into a null result.
                    indication = new GetPropertyIndication(GetIndicationData(reportData));
                    // A one-byte Value is rejected before the marker check reads Value[1].
                    if (indication.Value.Length == 1)
                    {
                        _logFactory.Debug($"Found a Property indication with value {BitConverter.ToString(reportData.First().Content)}.");
                        indication = null;
                    }
                    else if ((active == UsbEmi.Emi1 && indication.Value[1] != 0x20)
                          || (active == UsbEmi.Emi2 && indication.Value[1] != 0x21)
                          || (active == UsbEmi.CEmi && indication.Data[0] != (byte)CEmiMessageCode.PropertyReadConfirmation))
                    {
                        // Reached when the marker does not fit the active EMI. EMI1 needs Value[1]
                        // to be 0x20, EMI2 needs 0x21, and cEMI needs Data[0] to equal the
                        // property read confirmation code. Any other active value skips this
                        // check.
                        _logFactory.Debug($"Found a Property indication with value {BitConverter.ToString(reportData.First().Content)}.");
                        indication = null;
                    }
                    else
                    {
                        // The queue is changed only here, after acceptance, and a failed removal
                        // discards the parsed result.
                        if (RemoveIndicationData(reportData) == false)
                        {
                            _logFactory.Error("Get Property indication was found but not correctly processed.");
                            indication = null;
                        }
                    }
                }
                catch (Exception)
                {
                    _logFactory.Error($"Can't parse Get Property indication from report '{BitConverter.ToString(reportData.First().Content)}'.");
                    indication = null;
                }
            }

            return indication;
        }

        public override string ToString() => $"GetPropertyIndication: Id = '{this.IndicationId}'";
    }
}

/*
 * Declares a three-bit enumerated push-button HVAC action datapoint initialised to
 * Comfort_Economy. Only its identity, width and starting value are set here, and the remaining
 * behaviour comes from EnumeratedDPT.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTPBActionHVACExtended : EnumeratedDPT<DPTPBActionHVACExtendedValues>
    {
        private const int DataLength = 3;

        public DPTPBActionHVACExtended()
        {
            ID = "DPST-20-109";
            Name = "DPT_PBActionHVACext";
            DataLengthInBits = DataLength;

            Value = DPTPBActionHVACExtendedValues.Comfort_Economy;
        }
    }
}

/*
 * Enumerated datapoint type over DPTDamperModeValues with a 5-bit data length, starting at
 * FreshAir; its conversion is inherited from EnumeratedDPT.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTDamperMode : EnumeratedDPT<DPTDamperModeValues>
    {
        private const int Precision = 8;

        public DPTDamperMode()
        {
            ID = "9.xx12";
            Name = "DamperMode";
            DataLengthInBits = 5;
            Value = DPTDamperModeValues.FreshAir;
        }
    }
}

/*
 * Enumerated one-bit datapoint type over DPTShutterBlindsModeValues with identifier 1001.1000. The
 * constructor defaults it to the enum member whose underlying value is zero.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    // VALUE ENUM:ACCESS
    // 1001.1000
    public class DPTShutterBlindsMode : EnumeratedDPT<DPTShutterBlindsModeValues>
    {
        private const int dataLength = 1;

        /// <summary>
        /// A new DPT Data class
        /// </summary>
        public DPTShutterBlindsMode()
        {
            ID = "1001.1000";
            Name = "DPT_ShutterBlinds_Mode";
            DataLengthInBits = 1;

            Value = (DPTShutterBlindsModeValues)0;
        }
    }
}

/*
 * Configures an enumerated fan mode datapoint with its ID, its name and a 5-bit data length,
 * starting at NotRunning.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// DPT 160.001
    /// </summary>
    public class DPTFanMode : EnumeratedDPT<DPTFanModeValues>
    {
        const int DataLength = 8; //1 Bytes => 8Bit

        public DPTFanMode()
        {
            ID = "160.001";
            Name = "DPT_FanMode";
            DataLengthInBits = 5;
            Value = DPTFanModeValues.NotRunning;
        }
    }
}

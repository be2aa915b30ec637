/*
 * Declares enumerated datapoint 217.1201 with an 8-bit data length; a new instance starts at
 * Autonomous until a telegram or setter changes it.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// 217.1201
    /// </summary>
    public class DPTMasterSlaveMode : EnumeratedDPT<DPTMasterSlaveModeValues>
    {
        private const int DataLength = 8;

        public DPTMasterSlaveMode()
        {
            ID = "217.1201";
            Name = "DPTMasterSlaveMode";
            DataLengthInBits = DataLength;
            Value = DPTMasterSlaveModeValues.Autonomous;
        }
    }
}

/*
 * Declares an enumerated datapoint over DPTValveModeValues that sets its ID, name and bit length
 * through properties rather than a base constructor.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValveMode : EnumeratedDPT<DPTValveModeValues>
    {
        private const int ValueDataInBits = 8;
        public DPTValveMode()
        {
            ID = Labels.DPTValveMode;
            Name = Labels.DPTValveMode_Name;
            DataLengthInBits = Datapointx.DPTValveMode_ValueDataLength;
            // New instances start at HeatStageA until another value is set.
            Value = DPTValveModeValues.HeatStageA;
        }
    }
}

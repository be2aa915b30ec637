/*
 * Declares enumerated datapoint 235.001 with a one-bit data length, unlike the eight-bit types
 * nearby; a new instance starts at OR.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    ///235.001
    /// </summary>
    public class DPTLogicalFunction : EnumeratedDPT<DPTLogicalFunctionValues>
    {
        private const int DataLength = 1;

        public DPTLogicalFunction()
        {
            ID = "235.001";
            Name = "DPTLogicalFunction";
            DataLengthInBits = DataLength;
            Value = DPTLogicalFunctionValues.OR;
        }
    }
}

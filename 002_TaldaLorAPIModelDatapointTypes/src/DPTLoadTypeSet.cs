/*
 * Declares enumerated datapoint 206.1200, eight bits long; a new instance starts at Automatic
 * until a telegram or setter changes it.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    ///  206.1200
    /// </summary>
    public class DPTLoadTypeSet : EnumeratedDPT<DPTLoadTypeSetValues>
    {
        private const int DataLength = 8;

        public DPTLoadTypeSet()
        {
            ID = "206.1200";
            Name = "DPTLoadTypeSet";
            DataLengthInBits = DataLength;
            Value = DPTLoadTypeSetValues.Automatic;
        }
    }
}

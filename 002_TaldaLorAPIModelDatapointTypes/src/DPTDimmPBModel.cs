/*
 * Declares DPT 2.008, DPT_DimmPBModel, as an eight-bit enumerated datapoint over
 * DPTDimmPBModelValues.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTDimmPBModel : EnumeratedDPT<DPTDimmPBModelValues>
    {
        private const int DATA_LENGTH = 8;

        public DPTDimmPBModel()
        {
            ID = "2.008";
            Name = "DPT_DimmPBModel";
            DataLengthInBits = DATA_LENGTH;
            // Unlike its neighbours, this type starts at the member with value 1, not 0.
            Value = (DPTDimmPBModelValues)0x01;
        }
    }
}

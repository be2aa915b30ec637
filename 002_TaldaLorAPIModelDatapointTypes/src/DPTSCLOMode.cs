/*
 * Defines datapoint type 20.107 as an eight-bit enumerated value over DPTSCLOModeValues, starting
 * at the member with numeric value zero.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTSCLOMode : EnumeratedDPT<DPTSCLOModeValues> {
    
    private const int MAX_SIZE = 8;

        public DPTSCLOMode() : base()
        {
            this.ID = "20.107";
            this.Name = "DPT_SCLOMode";
            this.DataLengthInBits = 8;
            Value = (DPTSCLOModeValues) 0;
        }
    }
}

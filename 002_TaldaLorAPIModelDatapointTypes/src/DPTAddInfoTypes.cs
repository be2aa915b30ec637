/*
 * Defines the enumerated datapoint type 1.013, named DPT_AddInfo_Ena, eight bits wide, with
 * PLMediumDomainAddress as the value it holds after construction.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 1.013
    /// </summary>
    public class DPTAddInfoTypes : EnumeratedDPT<DPTAddInfoTypesValues>
    {
        private const int DATALENGTH = 8;

        public DPTAddInfoTypes()
        {
            ID = "1.013";
            Name = "DPT_AddInfo_Ena";
            DataLengthInBits = 8;
            Value = DPTAddInfoTypesValues.PLMediumDomainAddress;
        }

    }
}

/*
 * Defines the enumerated datapoint type 1.014, named DPT_ADA, eight bits wide, with AirDamper as
 * its starting value.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 1.014
    /// </summary>
    public class DPTADAType : EnumeratedDPT<DPTADATypeValues>
    {
        private const int DATALENGTH = 8;

        public DPTADAType()
        {
            ID = "1.014";
            Name = "DPT_ADA";
            DataLengthInBits = 8;
            Value = DPTADATypeValues.AirDamper;
        }

    }

}

using TaldaLor.API.Model.Templates;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Push-button action datapoint that defaults to AUTO.
    /// </summary>
    public class DPTHVACPBAction : EnumeratedDPT<DPTHVACPBActionValues> /* represents DPT 21.101 */
    {
        private const int MAXIMUM_ALLOWED_LENGTH = 2;   /* 2 times Bit for this data-type */

        /* empty constructor */
        public DPTHVACPBAction() : base()
        {
            ID = "HVAC_Pb_Action";
            Name = "HVAC Pb Action (DPT 21.101)";
            // The bit length is 6, while MAXIMUM_ALLOWED_LENGTH is 2.
            DataLengthInBits = 6;       /* 2 bits specified but total 6 bits processed */
            Value = DPTHVACPBActionValues.BuildingProt_Auto;
        } /* Constructor */
    } /* DPTHVACPBAction */
} /* namespace */

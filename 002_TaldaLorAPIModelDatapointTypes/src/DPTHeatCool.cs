/*
 * Enumerated heat/cool datapoint with a 1-bit data length; its constructor sets identifier and
 * name and starts the value at Cooling.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHeatCool : EnumeratedDPT<DPTHeatCoolValues>
    {
        private const int MAXIMUM_ALLOWED_LENGTH = 1;

        public DPTHeatCool()
        {
            ID = "Heat_Cool";
            Name = "Heat/Cool";
            DataLengthInBits = 1;
            Value = DPTHeatCoolValues.Cooling;
        } /* DPTHeatCool */
    } /* DPTHeatCool */
} /* namespace */

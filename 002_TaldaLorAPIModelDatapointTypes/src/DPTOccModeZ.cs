/*
 * Binds the DPTN8Z8 template to occupancy mode values. The private parameterless constructor
 * delegates to read mode, matching the public default.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTOccModeZ : DPTN8Z8<DPTOccModeValues>
    {
        private DPTOccModeZ(): this(true)
        {
        }

        public DPTOccModeZ(bool isReadDatapoint = true): base("DPST-20-102", "DPT_OccModeZ", isReadDatapoint)
        {
        }
    }
}

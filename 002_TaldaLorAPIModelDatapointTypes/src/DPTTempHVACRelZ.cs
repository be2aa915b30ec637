/*
 * Uses the same base setup as the absolute variant but with relative-temperature names; the
 * private parameterless constructor chains to the public one with isReadDatapoint set to true.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTempHVACRelZ : DPTV16Z8
    {
        private DPTTempHVACRelZ() : this(true)
        {
        }

        public DPTTempHVACRelZ(bool isReadDatapoint = true)
            : base(
                "Temperature (HVAC Relative) °C", "Temperature (Relative) DPT_Value_Temp_HVAC", 0.02f,
                new ValueLimit(-671088.64f, 671088.64f), isReadDatapoint)
        {
        }
    }
}

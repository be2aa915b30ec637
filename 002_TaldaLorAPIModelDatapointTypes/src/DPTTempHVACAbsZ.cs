/*
 * Configures an absolute HVAC temperature datapoint entirely through DPTV16Z8, passing a 0.02
 * resolution and limits of ±671088.64; the private parameterless constructor makes it a read
 * datapoint.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTempHVACAbsZ : DPTV16Z8
    {
        private DPTTempHVACAbsZ() : this(true)
        {
        }

        public DPTTempHVACAbsZ(bool isReadDatapoint = true)
            : base(
                "Temperature (HVAC Absolute) °C", "Temperature (Absolute) DPT_Value_Temp_HVAC", 0.02f,
                new ValueLimit(-671088.64f, 671088.64f), isReadDatapoint)
        {
        }
    }
}

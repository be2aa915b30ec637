/*
 * Passes DPTU16Z8 the air quality identifier, name, the constant 2, a 0 to 65535 limit and the
 * read flag, which defaults to true.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHVACAirQualZ : DPTU16Z8 /* represents DPT 5.110 */
    {
        private DPTHVACAirQualZ() : this(true) { } /* just for internal use */

        public DPTHVACAirQualZ(bool isReadDatapoint = true) : base("HVACAirQual_Z", "HVAC Air Quality-Z (DPT 5.110)", 2, new ValueLimit(0, 65535), isReadDatapoint)
        { }
    } /* DPTHVACAirQualZ */
} /* namespace */

/*
 * Binds DPT 20.1010 to the DPTN8Z8 template with the DPTDHWModeValues enum that DPT 20.1020 also
 * uses.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTDHWModeZ : DPTN8Z8<DPTDHWModeValues>
    {
        /// <summary>
        /// The private parameterless path always builds a read datapoint.
        /// </summary>
        private DPTDHWModeZ() : this(true) { }
        public DPTDHWModeZ(bool isReadDatapoint = true) : base("20.1010", "DPT_DHWMode_Z", isReadDatapoint) { }
    }
}

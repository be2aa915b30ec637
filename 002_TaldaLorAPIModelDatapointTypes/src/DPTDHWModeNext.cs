/*
 * Binds DPT 20.1030, named DPT_DHWMode_Next, to the DPTU16N8 template with DPTDHWModeNextValues.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTDHWModeNext : DPTU16N8<DPTDHWModeNextValues>
    {
        public DPTDHWModeNext() : base("20.1030", "DPT_DHWMode_Next") { }
    }
}

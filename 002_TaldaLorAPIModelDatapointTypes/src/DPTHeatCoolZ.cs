using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Closed heat/cool variant; all of its behaviour comes from the DPTB1Z8 base.
    /// </summary>
    public class DPTHeatCoolZ : DPTB1Z8<DPTHeatCoolValues> /* represents DPT 1.105 - closed variant */
    {
        /// <summary>
        /// Parameterless path that builds the datapoint as a read datapoint.
        /// </summary>
        private DPTHeatCoolZ() : this(true) { } /* just for internal use */

        public DPTHeatCoolZ(bool isReadDatapoint = true) : base("Heatcool_Z", "Heat/Cool-Z (DPT 1.105)", isReadDatapoint)
        {
        }
    } /* DPTHeatCoolZ */
} /* namespace */

/*
 * Declares a DPTU16Z8 datapoint type whose base receives its labels, the ValueDataInBits value 18,
 * a ValueLimit range and a read flag.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTWindSpeedZ : DPTU16Z8
    {
        private const int ValueDataInBits = 18;
        /// <summary>
        /// Chains to the public constructor with isReadDatapoint set to true.
        /// </summary>
        private DPTWindSpeedZ():this(true)
        {

        }

        public DPTWindSpeedZ(bool isReadDatapoint = true):base(Labels.DPTWindSpeedZ,
            Labels.DPTWindSpeedZ_Name,
            ValueDataInBits,
            new ValueLimit(Limits.DPTWindSpeedZ_LowerValue, Limits.DPTWindSpeedZ_UpperValue),
            isReadDatapoint)
        {

        }
    }
}

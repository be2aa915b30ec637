/*
 * Declares a DPTV32Z8 datapoint type whose base receives its labels, a Datapointx quantity
 * constant, a ValueLimitDouble range and a read flag.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTVolumeLiterZ : DPTV32Z8
    {
        /// <summary>
        /// Chains to the public constructor with isReadDatapoint set to true.
        /// </summary>
        private DPTVolumeLiterZ():this(true)
        {

        }

        public DPTVolumeLiterZ(bool isReadDatapoint = true):base(Labels.DPTVolumeLiterZ,
            Labels.DPTVolumeLiterZ_Name,
            Datapointx.DPTVolumeLiterZ_QuantityInUnknownUnit,
            new ValueLimitDouble(Limits.DPTVolumeLiterZ_LowerValue, Limits.DPTVolumeLiterZ_UpperValue),
            isReadDatapoint)
        {

        }
    }
}

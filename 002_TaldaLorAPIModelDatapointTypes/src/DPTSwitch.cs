using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Switch (DPT001)
    /// 1 Bit, an ON or OFF message (0 or 1)
    /// </summary>
    public class DPTSwitch : EnumeratedDPT<DPTSwitchValues>
    {
        /// <summary>
        /// Unused by the shown code; the one-bit width is set by DataLengthInBits.
        /// </summary>
        private const int NumberOfBytes = 1;

        public DPTSwitch() : base()
        {
            ID = "1.001";
            Name = "DPT_Switch";
            DataLengthInBits = 1;

            // A new switch starts as Off until a telegram or caller sets it.
            Value = DPTSwitchValues.Off;
        }
    }
}

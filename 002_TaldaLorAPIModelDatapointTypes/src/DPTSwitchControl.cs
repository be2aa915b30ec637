/*
 * Declares the switch control as a two-bit enumerated datapoint with ID 2.001, initialised to
 * DPTSwitchControlValues.Off, with telegram handling inherited from EnumeratedDPT.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Switch control (DPT002)
    /// 2 bit, control and value
    /// </summary>
    public class DPTSwitchControl : EnumeratedDPT<DPTSwitchControlValues>
    {
        private const int NumberOfBytes = 2;

        public DPTSwitchControl() : base()
        {
            ID = "2.001";
            Name = "DPT_Switch_Control";
            DataLengthInBits = 2;

            Value = DPTSwitchControlValues.Off;
        }
    }
}

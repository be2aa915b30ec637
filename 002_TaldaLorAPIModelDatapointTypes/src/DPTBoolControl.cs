#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBoolControl data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_Bool_Control <br />
    /// Number: 2.001 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBoolControl : EnumeratedDPT<DPTBoolControlValues>
    {
        /// <summary>
        /// Two bits, control plus value; keep DataLengthInBits below equal to this constant.
        /// </summary>
        private const int numberOfBits = 2;

        /// <summary>
        /// Initializes a new instance of the DPTBoolControl class.
        /// </summary>
        public DPTBoolControl()
        {
            ID = "2.001";
            Name = "DPT_Bool_Control";
            DataLengthInBits = 2;
            // controlled_forced_false is the starting value a new instance carries until set
            // otherwise.
            Value = DPTBoolControlValues.False;
        }
    }
}

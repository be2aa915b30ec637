#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBlindsControlMode data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BlindsControlMode <br />
    /// Number: 20.1011 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBlindsControlMode : EnumeratedDPT<DPTBlindsControlModeValues>
    {
        /// <summary>
        /// One octet on the bus; keep DataLengthInBits below equal to this value.
        /// </summary>
        private const int numberOfBits = 8;

        /// <summary>
        /// Initializes a new instance of the DPTBlindsControlMode class.
        /// </summary>
        public DPTBlindsControlMode()
        {
            ID = "20.1011";
            Name = "DPT_BlindsControlMode";
            DataLengthInBits = 8;
            // NoOperation is the value a new instance carries until a caller assigns another
            // member.
            Value = DPTBlindsControlModeValues.AutomaticControl;
        }
    }
}

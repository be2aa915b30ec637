#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBehaviourBusPowerUpDown data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BehaviourBusPowerUpDown <br />
    /// Number: 20.1007 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBehaviourBusPowerUpDown : EnumeratedDPT<DPTBehaviourBusPowerUpDownValues>
    {
        /// <summary>
        /// Eight bits on the bus; keep DataLengthInBits below equal to this constant when changing
        /// either.
        /// </summary>
        private const int numberOfBits = 8;

        /// <summary>
        /// Initializes a new instance of the DPTBehaviourBusPowerUpDown class.
        /// </summary>
        public DPTBehaviourBusPowerUpDown()
        {
            ID = "20.1007";
            Name = "DPT_BehaviourBusPowerUpDown";
            DataLengthInBits = 8;
            // Restore is the value a new instance carries until a caller assigns another member.
            Value = DPTBehaviourBusPowerUpDownValues.Last;
        }
    }
}

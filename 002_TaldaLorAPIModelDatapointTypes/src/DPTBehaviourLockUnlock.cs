#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBehaviourLockUnlock data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BehaviourLockUnlock <br />
    /// Number: 20.1005 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBehaviourLockUnlock : EnumeratedDPT<DPTBehaviourLockUnlockValues>
    {
        /// <summary>
        /// Eight bits on the bus; keep DataLengthInBits below in step with this constant.
        /// </summary>
        private const int numberOfBits = 8;

        /// <summary>
        /// Initializes a new instance of the DPTBehaviourLockUnlock class.
        /// </summary>
        public DPTBehaviourLockUnlock()
        {
            ID = "20.1005";
            Name = "DPT_BehaviourLockUnlock";
            DataLengthInBits = 8;
            // ForceUnlock is the starting value of every new instance until a caller assigns
            // another member.
            Value = DPTBehaviourLockUnlockValues.Off;
        }
    }
}

using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// The lock/unlock behaviour is 8 bits long and starts as NoFunction.
    /// </summary>
    public class DPTSABBehaviourLockUnlock : EnumeratedDPT<DPTSABBehaviourLockUnlockValues>
    {
        #region Fields
        /// <summary>
        /// Количество инициализированных накопленных бит.
        /// </summary>
        private const int AccumulatedBitLength = 8;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTSABBehaviourLockUnlock"/> class.
        /// </summary>
        public DPTSABBehaviourLockUnlock()
        {
            ID = "20.003";
            Name = "SAB-BehaviourLockUnlock";

            DataLengthInBits = AccumulatedBitLength;
            Value = DPTSABBehaviourLockUnlockValues.NoChange;
        }

        #endregion Constructors
    }
}

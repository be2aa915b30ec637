using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// The exception behaviour is 8 bits long and starts as the normal-operation behaviour.
    /// </summary>
    public class DPTSABExceptBehaviour : EnumeratedDPT<DPTSABExceptBehaviourValues>
    {
        #region Fields

        /// <summary>
        /// Количество инициализированных накопленных бит.
        /// </summary>
        private const int AccumulatedBitLength = 8;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTSABExceptBehaviour"/> class.
        /// </summary>
        public DPTSABExceptBehaviour()
        {
            ID = "20.001";
            Name = "SAB-ExceptBehaviour";

            DataLengthInBits = AccumulatedBitLength;
            Value = DPTSABExceptBehaviourValues.NoChange;
        }
        #endregion Constructors
    }
}

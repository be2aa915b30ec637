using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Switch PB model datapoint type.
    /// </summary>
    public class DPTSwitchPBModel : EnumeratedDPT<DPTSwitchPBModelValues>
    {
        /// <summary>
        /// The datapoint type data length in bits.
        /// </summary>
        private const int DATA_LENGTH_IN_BITS = 8;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DPTSwitchPBModel()
            : base()
        {
            // Set the datapoint type ID
            ID = "21.1000";

            // Set the datapoint type name.
            Name = nameof(DPTSwitchPBModel);

            // Set the datapoint type data length in bits.
            DataLengthInBits = DATA_LENGTH_IN_BITS;

            // Set a default value.
            Value = DPTSwitchPBModelValues.OnePBBinaryInputMode;
        }
    }
}

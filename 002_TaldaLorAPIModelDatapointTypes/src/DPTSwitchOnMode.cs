using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Switch on mode datapoint type.
    /// </summary>
    public class DPTSwitchOnMode : EnumeratedDPT<DPTSwitchOnModeValues>
    {
        /// <summary>
        /// The datapoint type data length in bits.
        /// </summary>
        private const int DATA_LENGTH_IN_BITS = 8;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DPTSwitchOnMode()
            : base()
        {
            // Set the datapoint type ID
            ID = "20.1000";

            // Set the datapoint type name.
            Name = nameof(DPTSwitchOnMode);

            // Set the datapoint type data length in bits.
            DataLengthInBits = DATA_LENGTH_IN_BITS; // One octet.

            // Set a default value.
            Value = DPTSwitchOnModeValues.LastActualValue;
        }
    }
}

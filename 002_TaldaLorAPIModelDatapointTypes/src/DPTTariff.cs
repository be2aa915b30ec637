using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Tariff datapoint type.
    /// </summary>
    public class DPTTariff : MultiStateDPT
    {
        #region Fields

        /// <summary>
        /// The datapoint type data length in bits.
        /// </summary>
        private const int DATA_LENGTH_IN_BITS = 8;

        /// <summary>
        /// Nunber of steps which the datapoint supports according to KNX spec.
        /// </summary>
        private const int NUMBER_OF_STEPS = 255;

        /// <summary>
        /// The maximum number of steps the datapoint supports.
        /// </summary>
        private const int MAX_NUMBER_OF_STEPS = 255;

        /// <summary>
        /// A log manager instance.
        /// </summary>
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTTariff>();
        #endregion

        #region Methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DPTTariff()
        {
            // Set the datapoint type ID
            ID = "unknown";

            // Set the datapoint type name.
            Name = nameof(DPTTariff);

            // Set the datapoint type data length in bits.
            DataLengthInBits = DATA_LENGTH_IN_BITS; // One octet.

            // Set the maximum number of steps.
            MaxNumberOfSteps = MAX_NUMBER_OF_STEPS;

            // Set a default value.
            Value = 0;
        }

        /// <summary>
        /// Validates a new tariff value.
        /// </summary>
        /// <param name="value">The new tariff value.</param>
        /// <returns>True if successfully. False if not.</returns>
        internal override bool ValidateValue(int value)
        {
            // The value is accepted only when the base check passes and it is not 255, so with a
            // maximum of 255 steps the usable tariffs are 0 to 254.
            bool retVal = false;

            if (base.ValidateValue(value) == true)
            {
                // 255 is rejected here even if the base range check lets it through; a warning is
                // logged and false is returned.
                if (value == MAX_NUMBER_OF_STEPS)
                {
                    logger.Warn("The tariff value is out of range.");
                }
                else
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Does the current value indicate, that a tariff is available?
        /// </summary>
        public bool IsTariffAvailable
        {
            get
            {
                bool retVal = false;

                // A tariff of 0 counts as "no tariff available"; every other accepted value (1 to
                // 254) counts as available.
                retVal = GetValue() != 0;

                return retVal;
            }
        }

        #endregion
    }
}

using System;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// 2-Octet signed value with additional invalid value.
    /// </summary>
    public abstract class DPTInt16WithInvalidValue : DPTInt16
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTInt16WithInvalidValue>();

        /// <summary>
        /// All available IDs for this DPT base type.
        /// </summary>
        public static string[] AVAILABLE_IDS = new string[]
        {
            "2.000", // Temperature Difference (°C)
            "2.001" // Temperature Difference (K)
            , "14.019", "DPST-5-11"
        };

        /// <summary>
        /// All available names for this DPT base type.
        /// </summary>
        public static string[] AVAILABLE_NAMES = new string[]
        {
            "Temperature Difference °C", // 2.000
            "Temperature Difference K" // 2.001
            , "カウンター値16ビット符号付き", "DPT_Percent_V16"
        };

        /// <summary>
        /// Private constructor.
        /// </summary>
        private DPTInt16WithInvalidValue()
            : base(string.Empty, string.Empty, 1, new ValueLimit(0, 0))
        {
        }

        /// <summary>
        /// Base implementation for all 2-Octet signed values.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="name">The datapoint name.</param>
        /// <param name="factor">The factor to be used when reading and writing values.</param>
        /// <param name="limits">The limits as expected by the KNX and by the API.</param>
        public DPTInt16WithInvalidValue(string id, string name, float factor, ValueLimit limits)
            : base(id, name, factor, limits)
        {
            // First, validate ID
            if (!AVAILABLE_IDS.Contains(id))
            {
                // The base constructor has already run and checked the ID against
                // DPTInt16.AVAILABLE_IDS, which does not contain "2.000" or "2.001", so the base
                // logs an error and skips initialisation before this check runs.
                _logger.Error("Unable to create instance of 'DPTInt16WithInvalidValue' because of an invalid ID: " +
                    "'{0}'",
                    id);
                return;
            }
            else
            {
                // Validate name
                if (!AVAILABLE_NAMES.Contains(name))
                {
                    // The name must match this class's own list; a failure only logs, and the
                    // object keeps whatever state the base constructor left.
                    _logger.Error("Unable to create instance of 'DPTInt16WithInvalidValue' because of an invalid " +
                        "name: '{0}'",
                        name);
                    return;
                }
            }
        }

        /// <summary>
        /// Get a value indicating whether state is invalid.
        /// </summary>
        public bool IsInvalidValue { get { return BitConverter.ToUInt16(GetData(), 1) == UInt16.MaxValue; } }
    }
}

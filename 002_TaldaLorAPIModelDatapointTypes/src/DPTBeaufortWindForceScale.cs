#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBeaufortWindForceScale data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BeaufortWindForceScale <br />
    /// Number: 20.1002 <br />
    /// Unit: Bft (Beaufort, http://en.wikipedia.org/wiki/Beaufort_scale)
    /// </remarks>
    public class DPTBeaufortWindForceScale : EnumeratedDPT<DPTBeaufortWindForceScaleValues>
    {
        /// <summary>
        /// One octet on the bus; DataLengthInBits below must match this value.
        /// </summary>
        private const int numberOfBits = 8;

        /// <summary>
        /// Initializes a new instance of the DPTBeaufortWindForceScale class.
        /// </summary>
        public DPTBeaufortWindForceScale()
        {
            ID = "20.1002";
            Name = "DPT_BeaufortWindForceScale";
            DataLengthInBits = 8;
            // CalmSmokeVerticle is used as the starting value, so a new instance reports it until
            // set otherwise.
            Value = DPTBeaufortWindForceScaleValues.Calm;
        }
    }
}

using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Represents a KNX datapoint type "invert" (DPT 1.010) used to invert a logical state.
    /// </summary>
    /// <remarks>
    /// DPT ID: 1.010<br/>
    /// Size: 1 bit<br/>
    /// Encoding: B1 (1-bit boolean encoding)
    /// </remarks>
    /// <remarks>
    /// DPT ID: 1.010<br/>
    /// Size: 1 bit<br/>
    /// Encoding: B1 (1-bit boolean encoding)
    /// </remarks>
    public class DPTInvert : EnumeratedDPT<DPTInvertValues>
    { 
        /// <summary>
        /// The constant is never read in this class; the bit length reported for the type comes
        /// from DataLengthInBits in the constructor.
        /// </summary>
        private const int DataLength = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTInvert"/> class with default values.
        /// </summary>
        /// <remarks>
        /// DPT ID: 1.010<br/>
        /// Size: 1 bit<br/>
        /// Encoding: B1 (1-bit boolean encoding)
        /// </remarks>
        public DPTInvert()
        {
            // ID and Name identify this type as 1.010; the base enumerated type is built on
            // DPTInvertValues.
            ID = "1.010";
            Name = "invert";
            DataLengthInBits = 1;
            // A new instance starts as NotInverted until a value is set or a telegram is handled.
            Value = DPTInvertValues.NotInverted; 
        }
    }

}

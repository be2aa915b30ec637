using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Represents a KNX datapoint type "dimming/brightness control" (DPT 1.011) used to enable or disable brightness control.
    /// </summary>
    /// <remarks>
    /// DPT ID: 1.011<br/>
    /// Size: 1 bit<br/>
    /// Encoding: B1 (1-bit boolean encoding)
    /// </remarks>
    /// <remarks>
    /// DPT ID: 1.011<br/>
    /// Size: 1 bit<br/>
    /// Encoding: B1 (1-bit boolean encoding)
    /// </remarks>
    public class DPTInvertControl : EnumeratedDPT<DPTInvertControlValues>
    { 
        /// <summary>
        /// The constant is never read in this class; the width that is used is the DataLengthInBits
        /// value assigned in the constructor.
        /// </summary>
        private const int DataLength = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTInvertControl"/> class with default values.
        /// </summary>
        /// <remarks>
        /// DPT ID: 1.011<br/>
        /// Size: 1 bit<br/>
        /// Encoding: B1 (1-bit boolean encoding)
        /// </remarks>
        public DPTInvertControl()
        {
            ID = "1.011";
            Name = "dimming/brightness control";
            // This two-bit width is what the instance reports, even though the comments above say
            // one bit.
            DataLengthInBits = 2;
            // A new instance starts as NoControl_0 until a value is set or a telegram is handled.
            Value = DPTInvertControlValues.NoControl_0;  
        }
    }

}

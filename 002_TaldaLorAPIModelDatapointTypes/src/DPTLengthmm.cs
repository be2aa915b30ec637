using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{

    /// <summary>
    /// Represents a KNX datapoint type "length (mm)" (DPT 8.012) used to specify length in millimeters.
    /// </summary>
    /// <remarks>
    /// This type encodes length values in units of millimeters, supporting signed integers.
    /// </remarks>
    /// <remarks>
    /// DPT ID: 8.012<br/>
    /// Size: 16 bit<br/>
    /// Range: -32768 to 32767<br/>
    /// Encoding: B16 (16-bit signed integer)<br/>
    /// Source: LonMark Object Type 2 (0x0002)<br/>
    /// Units: __mm<br/>
    /// </remarks>
    public class DPTLengthmm : DPTInt16
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPTLengthmm"/> class with default values.
        /// </summary>
        public DPTLengthmm() : base("8.012", "length (mm)", 1, new ValueLimit(Int16.MinValue, Int16.MaxValue)) { }
    }
}

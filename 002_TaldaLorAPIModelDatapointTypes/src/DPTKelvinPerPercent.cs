using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{

    /// <summary>
    /// Represents a KNX datapoint type "kelvin/percent" (DPT 9.8) used to convert color temperature from Kelvin to percent.
    /// </summary>
    /// <remarks>
    /// This type encodes color temperature values for lighting and image reproduction.
    /// </remarks>
    /// <remarks>
    /// DPT ID: 9.8<br/>
    /// Size: 16 bit<br/>
    /// Range: 0 to 100%<br/>
    /// Encoding: 2-octet float (16-bit float encoding)<br/>
    /// Source: LonMark Object Type 2 (0x0002)<br/>
    /// </remarks>
    public class DPTKelvinPerPercent : DPTFloat16
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPTKelvinPerPercent"/> class with default values.
        /// </summary>
        public DPTKelvinPerPercent() : base("9.8", "kelvin/percent", new ValueLimit(-200, 670760)) { }
    }

}

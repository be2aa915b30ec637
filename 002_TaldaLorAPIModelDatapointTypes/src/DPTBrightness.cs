#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBrightness data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_Brightness <br />
    /// Number: 7.013 <br />
    /// Unit: lux
    /// </remarks>
    public class DPTBrightness : DPTUInt16
    {
        /// <summary>
        /// Initializes a new instance of the DPTBrightness class.
        /// </summary>
        public DPTBrightness()
            : base(/* ID       = */ "7.013",
                   /* NAME     = */ "DPT_Brightness",
                   /* ENCODE   = */ Encoding.Unsigned,
                   /* VALID    = */ new ValueLimit(/* MIN = */ 0, /* MAX = */ 0xFFFF))
        {
        }
    }
}

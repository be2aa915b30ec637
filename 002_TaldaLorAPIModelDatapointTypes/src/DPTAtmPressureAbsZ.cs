#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTAtmPressureAbsZ data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_AtmPressureAbsZ <br />
    /// Number: 20.1150 [obsolete] <br />
    /// Unit: Pa
    /// </remarks>
    public class DPTAtmPressureAbsZ : DPTU16Z8
    {
        /// <summary>
        /// Parameterless constructor kept private; it chains to the public one with true, so every
        /// instance built this way is a read data point.
        /// </summary>
        private DPTAtmPressureAbsZ()
            : this(true) 
        {

        }

        /// <summary>
        /// Initializes a new instance of the DPTAtmPressureAbsZ class.
        /// </summary>
        /// <param name="isReadDatapoint">Set this to true to make this data point readable. Default is 'read'.</param>
        public DPTAtmPressureAbsZ(bool isReadDatapoint = true)
            : base(/* ID      = */ "20.1150",
                   /* NAME    = */ "DPT_AtmPressureAbsZ",
                   /* ENCODE  = */ Encoding.Unsigned,
                   /* VALID   = */ new ValueLimit(/* MIN = */ 0, /* MAX = */ 0xFFFF),
                   /* isRead  = */ isReadDatapoint)
        {

        }
    }
}

#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBinaryValueZ data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BinaryValueZ <br />
    /// Number: 0.1002 [obsolete] <br />
    /// Unit: [DPT_BinaryValue.UNIT]
    /// </remarks>
    public class DPTBinaryValueZ : DPTB1Z8<DPTBinaryValueValues>
    {
        /// <summary>
        /// Private parameterless constructor chains to the public one with true, so instances built
        /// through it are always read data points.
        /// </summary>
        private DPTBinaryValueZ()
            : this(true) 
        {

        }

        /// <summary>
        /// Initializes a new instance of the DPTBinaryValueZ class.
        /// </summary>
        /// <param name="isReadDatapoint">Set this to true to make this data point readable. Default is 'read'.</param>
        public DPTBinaryValueZ(bool isReadDatapoint = true)
            : base(/* ID      = */ "0.1002",
                   /* NAME    = */ "DPT_BinaryValueZ",
                   /* isRead  = */ isReadDatapoint)
        {

        }
    }
}

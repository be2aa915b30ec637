using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is a 16-bit rotation angle. The limits are passed to ValueLimit as -30 and -900, in
    /// that order.
    /// </summary>
    public class DPTRotationAngle : DPTInt16
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRotationAngle"/> class.
        /// </summary>
        public DPTRotationAngle() :
            base("201.100", "Rotation Angle", 1, new ValueLimit(-30, -900))
        {
        }

        #endregion Constructors

    }
}

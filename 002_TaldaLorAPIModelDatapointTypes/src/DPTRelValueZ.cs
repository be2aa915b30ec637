using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This type reuses DPTU8Z8 and only supplies the identifier 6.010, the display name and the
    /// read flag. All encoding is done by the base class.
    /// </summary>
    public class DPTRelValueZ : DPTU8Z8
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRelValueZ"/> class.
        /// </summary>
        private DPTRelValueZ() : this(true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRelValueZ"/> class.
        /// </summary>
        /// <param name="isReadDatapoint">Является ли объект списка функций <see cref="FunctionListItem.FunctionList"/> - список управление(выход слева)/список состояния(справа выход(input создателя)) </param>
        public DPTRelValueZ(bool isReadDatapoint=true) : base("6.010", "Relative", isReadDatapoint)
        {
        }

        #endregion Constructors
    }
}

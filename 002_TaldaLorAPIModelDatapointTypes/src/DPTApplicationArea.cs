#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTApplicationArea data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_Application_Area <br />
    /// Number: 3.007 <br />
    /// Unit: []
    /// </remarks>
    public class DPTApplicationArea : EnumeratedDPT<DPTApplicationAreaValues>
    {
        /// <summary>
        /// Bit width on the bus for this type; DataLengthInBits below repeats the same number, so a
        /// change to one must be made to the other too.
        /// </summary>
        private const int numberOfBits = 8;

        /// <summary>
        /// Initializes a new instance of the DPTApplicationArea class.
        /// </summary>
        public DPTApplicationArea()
        {
            ID = "3.007";
            Name = "DPT_Application_Area";
            DataLengthInBits = 8;
            // SystemTools is the value a freshly constructed instance carries until a caller
            // assigns another member.
            Value = DPTApplicationAreaValues.System;
        }
    }
}

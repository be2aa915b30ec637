#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBackupMode data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BackupMode <br />
    /// Number: 20.1004 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBackupMode : EnumeratedDPT<DPTBackupModeValues>
    {
        /// <summary>
        /// Must stay equal to DataLengthInBits set in the constructor; the enumeration has to fit
        /// in one octet.
        /// </summary>
        private const int numberOfBits = 8;

        /// <summary>
        /// Initializes a new instance of the DPTBackupMode class.
        /// </summary>
        public DPTBackupMode()
        {
            ID = "20.1004";
            Name = "DPT_BackupMode";
            DataLengthInBits = 8;
            // Sensor is the value a new instance carries until a caller assigns another member.
            Value = DPTBackupModeValues.BackupValue;
        }
    }
}

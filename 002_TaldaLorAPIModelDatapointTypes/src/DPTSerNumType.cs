namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Plain holder for a serial number: a 16-bit manufacturer code plus a 32-bit running number,
    /// packed into a telegram by DPTSerNum.
    /// </summary>
    public class DPTSerNumType
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ushort manufacturerCode;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private uint incrementedNumber;

        /// <summary>
        /// Installer Manufacturer‘s software identification number 
        /// </summary>
        public ushort ManufacturerCode { get => manufacturerCode; set => manufacturerCode = value; }

        /// <summary>
        /// Manufacturer’s incremented number
        /// </summary>
        public uint IncrementedNumber { get => incrementedNumber; set => incrementedNumber = value; }

        /// <summary>
        /// A new DPT data class
        /// </summary>
        public DPTSerNumType() { }

        /// <summary>
        /// Get a string based presentation
        /// </summary>
        public override string ToString()
        {
            // X2 and X6 are minimum widths, so 0x1 prints as 0x01 and wider values print in full.
            return string.Format("ManufacturerCode: 0x{0:X2} | IncrementedNumber: 0x{1:X6}", ManufacturerCode, IncrementedNumber);
        }
    }
}

/*
 * Defines the comm mode datapoint 251.001 as an 8-bit enumerated type whose value starts as
 * DataLinkLayer; encoding and decoding are inherited from EnumeratedDPT.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Comm mode DPT 251.001
    /// </summary>
    public class DPTCommMode : EnumeratedDPT<DPTCommModeValues>
    {
        private const int dataLength = 8;

        /// <summary>
        /// Create DPT instance
        /// </summary>
        public DPTCommMode()
        {
            ID = "251.001";
            Name = "DPT_CommMode";
            DataLengthInBits = dataLength;
            Value = DPTCommModeValues.DataLinkLayer;
        }
    }
}

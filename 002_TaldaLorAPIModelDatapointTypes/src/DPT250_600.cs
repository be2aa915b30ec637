using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Combined position
    /// </summary>
    public class DPTCombinedPositionType
    {
        /// <summary>
        /// Height position
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        byte heightPosition;
        /// <summary>
        /// Slats position
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        byte slatsPosition;
        /// <summary>
        /// Valid height position
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool validHeightPos;
        /// <summary>
        /// Valid slats position
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool validSlatsPos;
        /// <summary>
        /// Height position in percent
        /// </summary>
        public byte HeightPosition { get => heightPosition; set => heightPosition = value; }
        /// <summary>
        /// Slat position in percent
        /// </summary>
        public byte SlatsPosition { get => slatsPosition; set => slatsPosition = value; }
        /// <summary>
        /// Height position valid
        /// </summary>
        public bool ValidHeightPos { get => validHeightPos; set => validHeightPos = value; }
        /// <summary>
        /// Slats position valid
        /// </summary>
        public bool ValidSlatsPos { get => validSlatsPos; set => validSlatsPos = value; }
        /// <summary>
        /// Position as text
        /// </summary>
        public override string ToString()
        {
            return $"HeightPosition: {HeightPosition} %, SlatsPosition: {SlatsPosition} %, ValidHeightPos: {ValidHeightPos}, ValidSlatsPos: {ValidSlatsPos}";
        }
    }

    /// <summary>
    /// Combined position DPT 250.600
    /// </summary>
    public class DPTCombinedPosition : StructuredDPT<DPTCombinedPositionType>
    {
        /// <summary>
        /// Three data bytes: height, slats and the validity flags.
        /// </summary>
        private const int DATA_LENGTH = 24;
        /// <summary>
        /// Raw full scale of one position byte; 100 percent maps to this value.
        /// </summary>
        private const int PERCENT_MAX = 255;
        private const int PERCENT_CALC = 100;
        private static LogManagerFactory logger = LogManager.GetLogger<DPTCombinedPosition>();
        
        
        /// <summary>
        /// Create type instance
        /// </summary>
        public DPTCombinedPosition()
        {
            ID = "250.600";
            Name = "DPT_CombinedPosition";
            DataLengthInBits = DATA_LENGTH;
            Value = new DPTCombinedPositionType();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTCombinedPositionType();
            value.HeightPosition = (byte)Math.Round(payload[1] * PERCENT_CALC / (decimal)PERCENT_MAX);
            value.SlatsPosition = (byte)Math.Round(payload[2] * PERCENT_CALC / (decimal)PERCENT_MAX);
            value.ValidHeightPos = payload[3].BitBoolValue(0);
            value.ValidSlatsPos = payload[3].BitBoolValue(1);
            return SetValue(value);
        }

        /// <summary>
        /// Creates a byte array from the DPT for use with KNX telegrams.
        /// </summary>
        /// <returns>Returns the DPT as a byte array</returns>
        public override byte[] GetData()
        {
            // 24 / 8 + 1 gives four bytes; byte 0 stays zero and the data starts at byte 1.
            byte[] buffer = new byte[DataLengthInBits / 8 + 1];
            // Percent is scaled to 0..255 in decimal so the division keeps its fraction, e.g. 50
            // gives 12750 / 100 = 127.5, rounded to even as 128. Values above 100 exceed 255 and
            // the decimal-to-byte cast throws OverflowException.
            buffer[1] = (byte)Math.Round(GetValue().HeightPosition * PERCENT_MAX / (decimal)PERCENT_CALC);
            buffer[2] = (byte)Math.Round(GetValue().SlatsPosition * PERCENT_MAX / (decimal)PERCENT_CALC);
            // Both validity flags share the last byte, height at index 0 and slats at index 1.
            buffer[3] = buffer[3].BoolToBit(0, GetValue().ValidHeightPos);
            buffer[3] = buffer[3].BoolToBit(1, GetValue().ValidSlatsPos);
            return buffer;
        }
    }
}

using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;
using TaldaLor.Common.Utils.CommonLogging;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Value and description combined
    /// </summary>
    public class DPTControlDimmingType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        DimmingDirection direction;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int step;

        /// <summary>
        /// Direction of dimming
        /// </summary>
        public DimmingDirection DimmingDirection { get => direction; set => direction = value; }
        /// <summary>
        /// Steps of dimming
        /// </summary>
        public int DimmingStep { get => step; set => step = value; }

        /// <summary>
        /// <inheritdoc cref="DimmingDirection"/> and <inheritdoc cref="DimmingStep"/>
        /// </summary>
        public override string ToString() => $"{DimmingDirection}, Steps: {DimmingStep}";
    }

    /// <summary>
    /// Control dimming: Increase/Decrease, StepCode - code 3_008
    /// </summary>
    /// <remarks>https://www.knx.org/wAssets/docs/downloads/Certification/Interworking/Datapoint-Types/3_008_v010000-Proposal.pdf</remarks>
    public class DPTControlDimming : StructuredDPT<DPTControlDimmingType>
    {
        /// <summary>
        /// Four bits: the direction bit above a three-bit step code.
        /// </summary>
        const int dataLength = 4;
        private const int maxDimmingSteps = 7;
        private static LogManagerFactory logger = LogManager.GetLogger<DPTControlDimming>();


        /// <summary>
        /// Create DPT instance
        /// </summary>
        public DPTControlDimming()
        {
            ID = "3.008";
            Name = "DPT_Control_Dimming";
            DataLengthInBits = dataLength;
            Value = new DPTControlDimmingType();
        }

        /// <summary>
        /// Creates a byte array from the DPT for use with KNX telegrams.
        /// </summary>
        /// <returns>Returns the DPT as a byte array</returns>
        public override byte[] GetData()
        {
            byte[] buffer = new byte[1];
            // Shifting by dataLength - 1 puts the direction in bit 3 and the step is ORed into
            // bits 0..2. Direction 0 with step 3 gives 3; direction 1 with step 3 gives 11.
            buffer[0] = (byte)(((int)GetValue().DimmingDirection << (dataLength - 1)) | GetValue().DimmingStep);
            return buffer;
}
        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTControlDimmingType();
            value.DimmingDirection = (DimmingDirection)payload[0].BitIntValue(dataLength - 1);
            value.DimmingStep = payload[0] & maxDimmingSteps;
            return SetValue(value);
        }

        internal override bool ValidateValue(DPTControlDimmingType defValue)
        {
            // Only 0..7 are accepted, since larger steps would overwrite the direction bit.
            bool isValid = defValue.DimmingStep >= 0 && defValue.DimmingStep <= maxDimmingSteps;
            return isValid;
        }
    }
}

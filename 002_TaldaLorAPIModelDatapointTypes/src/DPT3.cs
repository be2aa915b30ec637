using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;
using TaldaLor.Common.Utils.CommonLogging;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Value and description combined <br></br>
    /// Used in <see cref="DPTControlBlinds"/>
    /// </summary>
    public class DPTControlBlindsType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        BlindsDirection direction;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int step;

        /// <summary>
        /// Direction of blinds
        /// </summary>
        public BlindsDirection BlindsDirection { get => direction; set => direction = value; }
        /// <summary>
        /// Steps of blinds
        /// </summary>
        public int BlindsStep { get => step; set => step = value; }

        /// <summary>
        /// <inheritdoc cref="BlindsDirection"/> and <inheritdoc cref="BlindsStep"/>
        /// </summary>
        public override string ToString() => $"{BlindsDirection}, Steps: {BlindsStep}";
    }

    /// <summary>
    /// Control Blinds: Up/Down, Step/Stop - code 3_007
    /// </summary>
    /// <remarks>
    /// Not project specific // https://www.knx.org/wAssets/docs/downloads/Certification/Interworking/Datapoint-Types/3_007_v010000-Proposal.pdf
    /// </remarks>
    public class DPTControlBlinds : StructuredDPT<DPTControlBlindsType>
    {
        /// <summary>
        /// A 3.007 value is four bits: one direction bit and a three-bit step code.
        /// </summary>
        const int dataLength = 4;
        private const int maxBlindMovesteps = 7;
        private static LogManagerFactory logger = LogManager.GetLogger<DPTControlBlinds>();

        /// <summary>
        /// Create DPT instance
        /// </summary>
        public DPTControlBlinds()
        {
            ID = "3.007";
            Name = "DPT_Control_Blinds";
            DataLengthInBits = dataLength;
            Value = new DPTControlBlindsType();
        }

        /// <summary>
        /// Creates a byte array from the DPT for use with KNX telegrams.
        /// </summary>
        /// <returns>Returns the DPT as a byte array</returns>
        public override byte[] GetData()
{
            byte[] buffer = new byte[1];
            // Direction lands in bit 3 and the step in bits 0..2 of a single byte, e.g. direction
            // 1 with step 5 gives 8 | 5 = 13. A step above 7 would run into the direction bit.
            buffer[0] = (byte)(((int)GetValue().BlindsDirection << (dataLength - 1)) | GetValue().BlindsStep);
            return buffer;
}
        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTControlBlindsType();
            value.BlindsDirection = (BlindsDirection)payload[0].BitIntValue(dataLength - 1);
            value.BlindsStep = payload[0] & maxBlindMovesteps;
            return SetValue(value);
        }

        internal override bool ValidateValue(DPTControlBlindsType defValue)
        {
            // Steps outside 0..7 do not fit the three-bit field and are rejected.
            bool isValid = defValue.BlindsStep >= 0 && defValue.BlindsStep <= maxBlindMovesteps;
            return isValid;
        }
    }
}

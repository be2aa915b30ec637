/*
 * Models a single fault flag and converts it to and from a two-byte array whose byte 1 holds the
 * flag in bit 0. HandleTelegram checks the length, requires byte 0 to be zero and byte 1 to be 0
 * or 1, and then passes a new DPTStatusRCCType to SetValue.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Holds the only flag this datapoint carries, read by GetData and filled by HandleTelegram.
    /// </summary>
    public class DPTStatusRCCType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool fault;
        public bool Fault
        {
            get { return fault; }
            set { fault = value; }
        }
    }

    public class DPTStatusRCC : StructuredDPT<DPTStatusRCCType>
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTStatusRCC>();
        private const int bitLength = 8; //8 bits needed
        public DPTStatusRCC()
        {
            ID = "24.100";// "DPT_Status_RCC";
            Name = "DPTStatusRCC";
            DataLengthInBits = 8;
            Value = new DPTStatusRCCType();
        }

        public override byte[] GetData()
        {
            // Two bytes to match the layout HandleTelegram checks. Byte 1 starts at zero, so every
            // bit except bit 0 is cleared.
            var data = new byte[2];
            // true = 1 = Fault
            // false = 0 = NoFault

            data[1] = data[1].BoolToBit(0, ((DPTStatusRCCType)Value).Fault);
            return data;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;

            // Each failed check logs a warning and returns false, so SetValue is never called and
            // the stored value is left as it was.
            if (payload.Length != GetDataLength())
            {
                logger.Warn("Payload length ({0}) is not the defined data length of this datatype ({1}).", payload.Length, GetDataLength());
                result = false;
            }
            else
            {
                if (payload[0] > 0x0)
                {
                    logger.Warn("Payload[0] ({0}) exceeds the max. possible value (255=1octett) for defined data length of this datatype ({1}).", payload[0], 0x0);
                    result = false;
                }
                else if (payload[1] <= 0x1)
                {
                    // Only 0 and 1 reach this branch: 1 gives Fault true and 0 gives false. Any
                    // other byte 1, such as 2, is logged and refused in the branch below.
                    var telegram = new DPTStatusRCCType();

                    telegram.Fault = payload[1] == 0x1;
                    // The return value comes straight from SetValue.
                    result = SetValue(telegram);
                }
                else
                {
                    logger.Warn("Payload[1] ({0}) is not a defined part of the DPTStatusRCC", payload[1]);
                    result = false;
                }

            }
            return result;
        }
    }
}

/*
 * Models eight heating-controller status flags and converts them to and from a two-byte array
 * whose byte 1 holds one bit per flag. DPTStatusRHCType does the bit packing itself through
 * GetDataByte and SetDataByte, which use the same positions: Fault at bit 0 up to SummerMode at
 * bit 7. DPTStatusRHC wraps that type. GetData places the packed byte after a zero byte 0.
 * HandleTelegram checks the length and that byte 0 is zero, then unpacks byte 1 into a new value
 * for SetValue.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Plain flag container. Its two internal methods are the only place the flag-to-bit mapping is
    /// written, so any change of bit position must be made in both of them.
    /// </summary>
    public class DPTStatusRHCType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool fault;
        public bool Fault
        {
            get { return fault; }
            set { fault = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool statusECO;
        public bool StatusECO
        {
            get { return statusECO; }
            set { statusECO = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool tempFlowLimit;
        public bool TempFlowLimit
        {
            get { return tempFlowLimit ; }
            set { tempFlowLimit = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool tempReturnLimit;
        public bool TempReturnLimit
        {
            get { return tempReturnLimit; }
            set { tempReturnLimit = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool statusMorningBoost;
        public bool StatusMorningBoost
        {
            get { return statusMorningBoost; }
            set { statusMorningBoost = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool statusStartOptim;
        public bool StatusStartOptim
        {
            get { return statusStartOptim; }
            set { statusStartOptim = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool statusStopOptim;
        public bool StatusStopOptim
        {
            get { return statusStopOptim; }
            set { statusStopOptim = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool summerMode;
        public bool SummerMode
        {
            get { return summerMode; }
            set { summerMode = value; }
        }

        /// <summary>
        /// Starts from zero and writes positions 0 to 7 in turn, each from one property, so no bit
        /// carries over from an earlier byte.
        /// </summary>
        internal byte GetDataByte()
        {
            byte result = 0;

            result = result.BoolToBit(0, Fault);
            result = result.BoolToBit(1, StatusECO);
            result = result.BoolToBit(2, TempFlowLimit);
            result = result.BoolToBit(3, TempReturnLimit);
            result = result.BoolToBit(4, StatusMorningBoost);
            result = result.BoolToBit(5, StatusStartOptim);
            result = result.BoolToBit(6, StatusStopOptim);
            result = result.BoolToBit(7, SummerMode);
            return result;
        }
        /// <summary>
        /// Reads positions 0 to 7 into the same properties GetDataByte writes them from, keeping
        /// encoding and decoding symmetric.
        /// </summary>
        internal void SetDataByte(byte data)
        {
            Fault = data.BitBoolValue(0);
            StatusECO = data.BitBoolValue(1);
            TempFlowLimit = data.BitBoolValue(2);
            TempReturnLimit = data.BitBoolValue(3);
            StatusMorningBoost = data.BitBoolValue(4);
            StatusStartOptim = data.BitBoolValue(5);
            StatusStopOptim = data.BitBoolValue(6);
            SummerMode = data.BitBoolValue(7);
        }
    }

    /// <summary>
    /// Room heating controller status, carried in byte 1 of a two-byte array.
    /// </summary>
    public class DPTStatusRHC : StructuredDPT<DPTStatusRHCType>
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTStatusRHC>();
        private const int bitLength = 8; //8 bits needed
        public DPTStatusRHC()
        {
            ID = "24.101";// "DPT_Status_RHC";
            Name = "DPTStatusRHC";
            DataLengthInBits = 8;
            Value = new DPTStatusRHCType();
        }

        public override byte[] GetData()
        {
            // true = 1 = Fault
            // false = 0 = NoFault

            var data = new byte[2];

            // Byte 0 is left zero, the value HandleTelegram requires, and all packing is delegated
            // to the type's GetDataByte.
            data[1] = ((DPTStatusRHCType)Value).GetDataByte();
            return data;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;

            // A failed check logs a warning and returns false without calling SetValue.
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
                else
                {
                    // Byte 1 gets no further check because each of its eight bits maps to a flag,
                    // so any value from 0 to 255 is accepted.
                    var telegram = new DPTStatusRHCType();

                    telegram.SetDataByte(payload[1]);
                    // The return value is passed back exactly as SetValue gives it.
                    result = SetValue(telegram);
                }

            }
            return result;
        }
    }
}

/*
 * Packs and unpacks DALI control gear diagnostic telegrams: a plain value class holds six fields
 * and moves them to and from a three-byte layout, and the datapoint class checks an incoming
 * payload before filling that class and storing it. GetData hands encoding entirely to ToBytes,
 * while HandleTelegram rejects a payload of the wrong length, a non-zero byte 0 or a byte 1 above
 * 0x07, logging a warning, and only otherwise calls FromBytes and SetValue. Byte 1 carries the
 * three failure flags in bits 0 to 2, and byte 2 carries the address in its low bits with the
 * indicator and read/response flags in bits 6 and 7.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System.Diagnostics;
using System.Linq;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Value and description combined <br></br>
    /// Used in <see cref="DPTDALIControlGearDiagnostic"/>
    /// </summary>
    public class DPTDALIControlGearDiagnosticType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int address;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        AddressIndicator addressIndicator;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ReadOrResponse readOrResponse;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ErrorIndication lampFailure;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ErrorIndication ballastFailure;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ErrorIndication convertorError;

        /// <summary>
        /// Address
        /// </summary>
        public int Address { get => address; set => address = value; }
        /// <summary>
        /// Address indicator
        /// </summary>
        public AddressIndicator AddressIndicator { get => addressIndicator; set => addressIndicator = value; }
        /// <summary>
        /// Read or response
        /// </summary>
        public ReadOrResponse ReadOrResponse { get => readOrResponse; set => readOrResponse = value; }
        /// <summary>
        /// Lamp failure
        /// </summary>
        public ErrorIndication LampFailure { get => lampFailure; set => lampFailure = value; }
        /// <summary>
        /// Ballast failure
        /// </summary>
        public ErrorIndication BallastFailure { get => ballastFailure; set => ballastFailure = value; }
        /// <summary>
        /// Convertor error
        /// </summary>
        public ErrorIndication ConvertorError { get => convertorError; set => convertorError = value; }

        /// <summary>
        /// Creates the telegram bytes from the values
        /// </summary>
        internal byte[] ToBytes()
        {
            // Byte 0 is left zero, which matches HandleTelegram rejecting any incoming payload
            // whose byte 0 is non-zero.
            byte[] buffer = new byte[3];
            buffer[1] = buffer[1].IntToBit(0, (int)LampFailure);
            buffer[1] = buffer[1].IntToBit(1, (int)BallastFailure);
            buffer[1] = buffer[1].IntToBit(2, (int)ConvertorError);
            // The byte cast keeps only the low eight bits of Address; bits 6 and 7 are then
            // written from AddressIndicator and ReadOrResponse, so the address shares this byte
            // with those two flags.
            buffer[2] = (byte)Address;
            buffer[2] = buffer[2].IntToBit(6, (int)AddressIndicator);
            buffer[2] = buffer[2].IntToBit(7, (int)ReadOrResponse);
            return buffer;
        }

        /// <summary>
        /// Reads the values from the telegram bytes
        /// </summary>
        internal void FromBytes(byte[] payload)
        {
            // Clearing bits 6 and 7 limits Address to 0..63; for example payload[2] = 0xC5 gives
            // Address 5, AddressIndicator 1 and ReadOrResponse 1.
            Address = payload[2].ClearBits(6, 7);
            AddressIndicator = (AddressIndicator)payload[2].BitIntValue(6);
            ReadOrResponse = (ReadOrResponse)payload[2].BitIntValue(7);
            LampFailure = (ErrorIndication)payload[1].BitIntValue(0);
            BallastFailure = (ErrorIndication)payload[1].BitIntValue(1);
            ConvertorError = (ErrorIndication)payload[1].BitIntValue(2);
        }
    }

    /// <summary>
    /// DALI Control Gear Diagnostic
    /// </summary>
    public class DPTDALIControlGearDiagnostic : StructuredDPT<DPTDALIControlGearDiagnosticType>
    {
        private const int dataLength = 16;
        private static LogManagerFactory logger = LogManager.GetLogger<DPTDALIControlGearDiagnostic>();


        /// <summary>
        /// Create DPT instance
        /// </summary>
        public DPTDALIControlGearDiagnostic()
        {
            ID = "7.502";
            Name = "DPT_DALI_Diagnostics";
            DataLengthInBits = dataLength;
            Value = new DPTDALIControlGearDiagnosticType();
        }

        /// <summary>
        /// Creates a byte array from the DPT for use with KNX telegrams.
        /// </summary>
        /// <returns>Returns the DPT as a byte array</returns>
        public override byte[] GetData()
        {
            byte[] buffer = GetValue().ToBytes();
            return buffer;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            // Starts false so that every rejection branch below returns false without touching it;
            // only the accepted path takes SetValue's result.
            bool retVal = false;

            if (payload.Length == GetDataLength())
            {
                // A non-zero byte 0 rejects the telegram, with that byte's value logged as the
                // warning.
                if (payload[0] > 0)
                {
                    logger.Warn($"{payload[0]}", 0);
                }
                else if (payload[1] > 0x07)
                {
                    // Byte 1 above 0x07 means a bit beyond the three failure flags is set, so the
                    // telegram is rejected.
                    logger.Warn($"{payload[1]}");
                }
                else
                {
                    bool badData = payload[1].BitBoolValue(6);
                    byte badBits = payload[1].ClearBits(6, 7);

                    if (badData &&
                        badBits > 2)
                    {
                        logger.Warn($"{payload[1]}");
                    }
                    else
                    {
                        // A new instance is filled and handed to SetValue, so the current Value
                        // object is not modified in place while decoding.
                        DPTDALIControlGearDiagnosticType dptDALIControlGearDiagnosticType = new DPTDALIControlGearDiagnosticType();

                        dptDALIControlGearDiagnosticType.FromBytes(payload);

                        retVal = SetValue(dptDALIControlGearDiagnosticType);
                    }
                }
            }
            else
            {
                // A length mismatch is logged with both lengths and leaves the result false.
                logger.Warn("Payload length {0} does not match {1}", payload.Length, GetDataLength());
            }

            return retVal;
        }
    }
}

using System.Diagnostics;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Structured DPT 9xx.x4
    /// </summary>
    public class DPTDALIDiagnosticsType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int deviceAddress;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ErrorIndication lampFailure;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ErrorIndication ballastFailure;

        /// <summary>
        /// Device address (b5...b0)
        /// </summary>
        public int DeviceAddress
        {
            get => deviceAddress;
            set => deviceAddress = value;
        }

        /// <summary>
        /// Lamp failure
        /// </summary>
        public ErrorIndication LampFailure
        {
            get => lampFailure;
            set => lampFailure = value;
        }

        /// <summary>
        /// Ballast failure
        /// </summary>
        public ErrorIndication BallastFailure
        {
            get => ballastFailure;
            set => ballastFailure = value;
        }

        /// <summary>
        /// Converts the given type value to a byte array, which is being send to the KNX bus.
        /// </summary>
        /// <returns></returns>
        internal byte[] ConvertToTelegram()
        {
            // Byte 0 is left at 0. HandleTelegram rejects any incoming telegram whose byte 0 is
            // not 0.
            var payload = new byte[2];
            // Byte 1 holds the ballast failure in bit 7, the lamp failure in bit 6 and the address
            // in bits 5..0. The address is written first, so the two flag writes below set bits 6
            // and 7 last. For example, address 5 with both flags as 1 gives 0xC5.
            payload[1] = (byte)DeviceAddress;
            payload[1] = payload[1].IntToBit(7, (int)BallastFailure);
            payload[1] = payload[1].IntToBit(6, (int)LampFailure);

            return payload;
        }

        /// <summary>
        /// Converts the KNX bus telegram to the value of the type.
        /// </summary>
        /// <param name="payload">The payload send out by the KNX bus.</param>
        internal void SetFromTelegram(byte[] payload)
        {
            // Bits 6 and 7 carry the flags, so clearing them leaves an address in 0..63.
            DeviceAddress = payload[1].ClearBits(6, 7);
            BallastFailure = (ErrorIndication)payload[1].BitIntValue(7);
            LampFailure = (ErrorIndication)payload[1].BitIntValue(6);
        }
    }

    public class DPTDALIDiagnostics : StructuredDPT<DPTDALIDiagnosticsType>
    {
        private const int Precision = 8;
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTDALIDiagnostics>();

        public DPTDALIDiagnostics()
        {
            ID = "9.xx4";
            Name = "DALIDiagnostics";
            DataLengthInBits = 5;
            Value = new DPTDALIDiagnosticsType();
        }

        public override byte[] GetData()
        {
            var payload = GetValue().ConvertToTelegram();

            return payload;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            // A telegram of the wrong length is rejected before any of its bytes is indexed.
            if (payload.Length != GetDataLength())
            {
                Log.Warn($"Payload wrong length! Payload is '{payload.Length}', datatype expects '{GetDataLength()}'!");
                return false;
            }

            if (payload[0] > 0)
            {
                Log.Warn(
                    $"DALIDiagnosticsType data is out of range: '{payload[0]}' incoming but should be '0'!.");
                return false;
            }

            var newValue = new DPTDALIDiagnosticsType();
            newValue.SetFromTelegram(payload);

            //set the value
            var ret = SetValue(newValue);

            return ret;
        }

        internal override bool ValidateValue(DPTDALIDiagnosticsType value)
        {
            // Returns true only for an address in 0..63, the six bits the telegram has room for.
            if ((value.DeviceAddress < 0) || (value.DeviceAddress > 63))
                return false;

            return true;
        }
    }
}
